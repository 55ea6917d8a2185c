/*
 * Builds a per-frame list of DPTouch values from the mouse, real touches, or both, plus queued
 * fake touches. The list is rebuilt lazily on the first read of Touches, TouchCount or GetTouch in
 * a frame, and later reads that frame get the same list. The editor reads only the mouse, mobile
 * only touches, other platforms the mouse when no finger is down and touches while the mouse
 * button is not held.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace ZenvoRix {
public class DPInput {
	static int frameCount = -1;
	static bool mouseDown = false;
	static List<DPTouch> touchList = new List<DPTouch>();
	static List<DPTouch> fakeTouches = new List<DPTouch>();
	static Vector3 lastMousePosition;
	public static List<DPTouch> Touches
	{
		get{
			TryUpdateInputInfo();
			return touchList;
		}
	}
	public static DPTouch GetTouch(int fingerId)
	{
		TryUpdateInputInfo();
		// Returns the first match, or null when no touch has that fingerId.
		DPTouch touch = null;
		foreach(DPTouch actualTouch in touchList)
		{
			if(actualTouch.fingerId == fingerId)
			{
				touch = actualTouch;
				break;
			}
		}
		return touch;
	}
	public static int TouchCount
	{
		get{
			TryUpdateInputInfo();
			return touchList.Count;
		}
	}
	static void TryUpdateInputInfo()
	{
		if(frameCount == Time.frameCount)
		{
			return;
		}
		frameCount = Time.frameCount;
		touchList.Clear();
		UpdateInputInfo();
		// Fake touches queued after this frame's rebuild wait for the next frame's list; each is
		// delivered once.
		touchList.AddRange(fakeTouches);
		fakeTouches.Clear();
	}
	static void UpdateInputInfo()
	{
		if(Application.isEditor)
		{
			GetTouchesOnEditor();
		}
		else if(Application.isMobilePlatform)
		{
			GetTouchesOnIOSAndAndroid();
		}
		else
		{
			GetTouchesOnWindows();
		}
	}
	static void GetTouchesOnEditor()
	{
		UpdateTouchInfoWithMouse();
	}
	static void GetTouchesOnIOSAndAndroid()
	{
		UpdateTouchInfoWithTouch();
	}
	static void GetTouchesOnWindows()
	{
		if(Input.touchCount == 0)
		{
			UpdateTouchInfoWithMouse();
		}
		if(mouseDown == false)
		{
			UpdateTouchInfoWithTouch();
		}
	}
	static void UpdateTouchInfoWithMouse()
	{
		TouchPhase touchPhase = TouchPhase.Began;
		Vector3 deltaPos = Vector3.zero;
		if(Input.GetMouseButtonDown(0))
		{
			mouseDown = true;
			lastMousePosition = Input.mousePosition;
            touchPhase = TouchPhase.Began;
		}
		else if(Input.GetMouseButton(0))
		{
            // Example: the mouse going from (100,100) to (103,100) moves 3 pixels, so the phase is
            // Moved with delta (3,0,0); a 1-pixel move stays Stationary.
            if (Vector3.Distance(Input.mousePosition, lastMousePosition) > 1.0f)
            {
				touchPhase = TouchPhase.Moved;
			}
			else
			{
				touchPhase = TouchPhase.Stationary;
			}
			deltaPos = (Input.mousePosition - lastMousePosition);
			lastMousePosition = Input.mousePosition;
		}
		else if(Input.GetMouseButtonUp(0))
		{
            touchPhase = TouchPhase.Ended;
		}
		// mouseDown is cleared only after this, so the release frame still adds an Ended touch
		// with fingerId 0.
		if(mouseDown)
		{
			bool touchOverUI = false;
			if(EventSystem.current != null)
			{
				touchOverUI = EventSystem.current.IsPointerOverGameObject();
			}
			touchList.Add(new DPTouch(0, touchPhase, Input.mousePosition, deltaPos, Time.deltaTime, touchOverUI, false));
		}
		if(Input.GetMouseButtonUp(0))
		{
			mouseDown = false;
		}	
	}
	static void UpdateTouchInfoWithTouch()
	{
		if(Input.touchCount > 0)
		{
			foreach(Touch actualTouch in Input.touches)
			{
				bool touchOverUI = false;
				if(EventSystem.current != null)
				{
					touchOverUI = EventSystem.current.IsPointerOverGameObject(actualTouch.fingerId);
				}
				touchList.Add(new DPTouch(actualTouch.fingerId, actualTouch.phase, actualTouch.position, actualTouch.deltaPosition, actualTouch.deltaTime, touchOverUI, false));
			}
		}
	}
	public static void AddFakeTouch(DPTouch touch)
	{
		fakeTouches.Add(touch);
	}
}
}
