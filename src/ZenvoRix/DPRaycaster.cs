/*
 * Turns touch events into calls on DPRaycastReceiver components. Initialize creates the single
 * instance and subscribes it to DPTouchEventSender; each touch-down and touch-up, and touching
 * events when detectMove is set, casts a ray through the registered cameras in descending depth
 * order and notifies the receiver on the first collider hit. lastTouchedDetector links a
 * touch-down to the later release, so OnReceiverTouchAndRelease fires only when both land on the
 * same receiver.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace ZenvoRix {
public class DPRaycaster {

	/// <summary>
	/// One slot shared by all fingers: any touch-down that hits a receiver replaces it, and every
	/// touch-up clears it.
	/// </summary>
	static DPRaycastReceiver lastTouchedDetector = null;

	static List<DPRaycastCamera> raycastCameraList = new List<DPRaycastCamera>();

    /// <summary>
    /// Keeps Enable and Disable from subscribing or unsubscribing the instance twice.
    /// </summary>
    static bool listenToEventHandler = true;
	static DPRaycaster instance;
	
	public static void Initialize()
	{
		if(instance == null)
		{
			instance = new DPRaycaster();
			instance.ListenToTouchEventHandler();
		}
	}

	public static void ClearEvents()
	{
		if(instance != null)
		{
			instance.RemoveEventListener();
			instance = null;
		}
    }

	public static void EnableRaycast()
	{
		if(!listenToEventHandler && instance != null)
		{
			instance.ListenToTouchEventHandler();
		}
	}
	public static void DisableRaycast()
	{
        if (listenToEventHandler && instance != null)
        {
            instance.RemoveEventListener();
        }
		// Cleared even without an instance, so a release after re-enabling never counts as
		// touch-and-release without a fresh touch-down.
		lastTouchedDetector = null;
	}
	public static void SetRaycastCamera(DPRaycastCamera camera)
	{
		raycastCameraList.Clear();
		AddRaycastCamera(camera);
	}
	public static void AddRaycastCamera(DPRaycastCamera camera)
	{
		if(camera != null && !raycastCameraList.Contains(camera))
		{
			raycastCameraList.Add(camera);
		}
		// Resorts even when the camera was null or already present; List.Sort is not stable, so
		// cameras of equal depth may end up in any order.
		raycastCameraList.Sort(SortCamera);
	}
	public static void RemoveRaycastCamera(DPRaycastCamera camera)
 	{
 		if(camera != null && raycastCameraList.Contains(camera))
 		{
 			raycastCameraList.Remove(camera);
 		}
		raycastCameraList.Sort(SortCamera);
 	}
	/// <summary>
	/// Higher depth first: a camera at depth 1 sorts before one at depth 0, so cameras drawn on top
	/// get the first raycast.
	/// </summary>
	static int SortCamera(DPRaycastCamera a, DPRaycastCamera b)
	{			
		if(a.GetComponent<Camera>().depth > b.GetComponent<Camera>().depth)
		{
			return -1;
		}
		else if(a.GetComponent<Camera>().depth == b.GetComponent<Camera>().depth)
		{
			return 0;
		}
		return 1;
	}

	public static bool detectMove = false;

	void ListenToTouchEventHandler()
	{
		listenToEventHandler = true;
		DPTouchEventSender.Instance.OnTouchUp += HandleOnTouchUp;
		DPTouchEventSender.Instance.OnTouching += HandleOnTouching;
		DPTouchEventSender.Instance.OnTouchDown += HandleOnTouchDown;
	}
    
	void RemoveEventListener()
	{
        listenToEventHandler = false;
        if (DPTouchEventSender.Instance != null)
        {
            DPTouchEventSender.Instance.OnTouchUp -= HandleOnTouchUp;
            DPTouchEventSender.Instance.OnTouching -= HandleOnTouching;
            DPTouchEventSender.Instance.OnTouchDown -= HandleOnTouchDown;
        }
    }

	void HandleOnTouchUp(DPTouch touch)
	{
		CastRayAt(touch);
		// Cleared after the cast, so the release check has already compared against the
		// touch-down's receiver.
		lastTouchedDetector = null;
	}
	void HandleOnTouching(DPTouch touch)
	{
		if(detectMove)
		{
			CastRayAt(touch);
		}
	}
	void HandleOnTouchDown(DPTouch touch)
	{
		CastRayAt(touch);
	}
	/// <summary>
	/// Nearest first: distances 2 and 5 return -1, putting the 2 ahead.
	/// </summary>
	int SortHits(RaycastHit a, RaycastHit b)
	{
		if( a.distance < b.distance )
		{
			return -1;
		}
		else if( a.distance == b.distance )
		{
			return 0;    
		}
		return 1;
	}
	void CastRayAt(DPTouch touch)
	{
		bool isRelease = (touch.touchPhase == TouchPhase.Ended);
        bool isTouch = (touch.touchPhase == TouchPhase.Began);
        RaycastHit info = new RaycastHit();
        Camera hitCamera;
        if (RaycastHitReceiver(touch.touchPosition, out info, out hitCamera))
        {
            DPRaycastReceiver receiver = info.collider.GetComponent<DPRaycastReceiver>();
            // A hit on a collider without an enabled receiver ends the cast; other cameras and
            // farther colliders are not tried.
            if (receiver && receiver.enabled)
            {
                DPRaycastHit hit = new DPRaycastHit();
                hit.touch = touch;
                hit.worldPosition = info.point;
                hit.camera = hitCamera;
                bool receiverTouchAndRelease = false;
                if (isTouch)
                {
                    lastTouchedDetector = receiver;
                    receiver.OnReceiverTouch(hit);
                }
                else if (isRelease)
                {
                    if(lastTouchedDetector == receiver)
                    {
                        receiverTouchAndRelease = true;
                    }
                    receiver.OnReceiverRelease(hit);
                }
                else if (detectMove)
                {
                    // Reached only for phases other than Began and Ended, and only while
                    // detectMove is set.
                    receiver.OnReceiverTouching(hit);
                }
                if (receiverTouchAndRelease)
                {
                    receiver.OnReceiverTouchAndRelease(hit);
                }
            }
        }
    }

    /// <summary>
    /// Raycasts the hit receiver using the registered cameras.
    /// </summary>
    /// <returns><c>true</c>, if hit receiver was raycasted, <c>false</c> otherwise.</returns>
    /// <param name="position">Position in screen coords</param>
    /// <param name="info">Raycast info</param>
    /// <param name="hitCamera">The camera you hit with</param>
	bool RaycastHitReceiver(Vector3 position, out RaycastHit info, out Camera hitCamera)
	{
        info = new RaycastHit();
        hitCamera = null;
		bool raycasted = false;
		
		foreach(DPRaycastCamera cam in raycastCameraList)
		{
			// Disabled cameras are skipped; the first enabled camera whose ray hits anything
			// within its RayDistance and Mask wins, even if a lower-depth camera would reach a
			// receiver.
			if(cam.GetComponent<Camera>().enabled)
			{
				Ray ray = cam.GetComponent<Camera>().ScreenPointToRay(position);
				if(cam.DebugRay)
				{
					Debug.DrawLine(ray.origin, ray.origin+(ray.direction*cam.RayDistance));
				}

				if(Physics.Raycast(ray, out info, cam.RayDistance, cam.Mask))
				{
					hitCamera = cam.GetComponent<Camera>();
					raycasted = true;
					break;
				}
			}
        }

		return raycasted;
	}
}
}
