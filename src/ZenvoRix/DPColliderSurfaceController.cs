/*
 * Tracks where a drag touch lands on a chosen set of colliders. Init must run first: it adds or
 * reuses a DPCollisionNotifier on each listed surface and counts trigger enters and exits, which
 * InSurface reports. Each RaycastTouchPointOnColliders call first checks whether the collider
 * found by earlier raycasts has changed, then casts from the screen point and returns the hit
 * point, or the last hit point when nothing is hit.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace ZenvoRix {

public class DPColliderSurfaceController : MonoBehaviour {

	public Action OnPointedObjectChanged;

	public List<GameObject> collidersToConsider;
	public float maxColliderDistance = 100.0f;
	public bool useMask = false;
	public LayerMask colliderLayerMask;

	protected GameObject pointedObject;
	GameObject lastPointedObject;
	/// <summary>
	/// Trigger enters minus exits across all watched surfaces; above zero means at least one
	/// surface is being touched.
	/// </summary>
	int colliding = 0;

	Vector3 lastPointFound;
	DPDragOnColliders dragScript;

	public void Init(DPDragOnColliders dragScript)
	{
		this.dragScript = dragScript;

		foreach(GameObject surface in collidersToConsider)
		{
			DPCollisionNotifier notifier = surface.GetComponent<DPCollisionNotifier>();
			if(notifier == null)
			{
				notifier = surface.AddComponent<DPCollisionNotifier>();
			}
			notifier.OnCollisionEnter += OnCollisionEnterHandler;
			notifier.OnCollisionExit += OnCollisionExitHandler;
		}
	}

	void OnCollisionEnterHandler(GameObject collidedObject)
	{
		colliding++;
	}
	void OnCollisionExitHandler(GameObject collidedObject)
	{
		colliding--;
	}
	public bool InSurface()
	{
		return colliding > 0;
	}

	public Vector3 RaycastTouchPointOnColliders(Vector3 touchScreenPoint, Camera cam, GameObject go)
	{
		CheckPointedObjectChanged();

		Ray touchRay = cam.ScreenPointToRay(touchScreenPoint);
		
		int mask = useMask == false ? cam.cullingMask : colliderLayerMask;

		return ExecuteRaycast(touchRay, mask);
	}

	Vector3 ExecuteRaycast(Ray ray, LayerMask mask)
	{
		RaycastHit hit;
		
		// Clears this object's own layer bit from the mask, so an object on layer 8 never hits
		// colliders on layer 8; hits beyond maxColliderDistance are ignored.
		if(Physics.Raycast(ray, out hit, maxColliderDistance, ~(1 << gameObject.layer) & mask))
		{
			lastPointFound = hit.point;
			
			pointedObject = hit.collider.gameObject;

			if(dragScript.alignObjectWithColliderNormal)
			{
				// Copies the hit collider's transform forward axis, not the surface normal at the
				// hit point.
				dragScript.transform.forward = hit.collider.transform.forward;
			}
			return hit.point;
		}
		
		// Before the first hit this is Vector3.zero.
		return lastPointFound;
	}

	bool CheckPointedObjectChanged()
	{
		if(pointedObject != null)
		{
			// Fires only when both the newest and the previous hit objects are set and differ, so
			// the very first hit raises nothing.
			if(OnPointedObjectChanged != null && pointedObject != lastPointedObject && lastPointedObject != null)
			{
				OnPointedObjectChanged();
			}
			lastPointedObject = pointedObject;
		}
		return false;
	}
}
}
