/*
 * Adds an optional snap to the basic drag lerper: when interpolateBetweenObjects is off and the
 * controller reports a new pointed collider, the next dragged Update places the object directly at
 * the target, then normal interpolation resumes.
 */
using UnityEngine;

namespace ZenvoRix {

[System.Serializable]
public class DPMultiSurfacesDragObjectLerper : DPBasicDragObjectLerper
{
	public bool interpolateBetweenObjects = true;

	bool moveInstantlyToTargetPos = false;

	/// <summary>
	/// Expects draggingScript to be a DPDragOnColliders whose collidersController is already set.
	/// </summary>
	public override void Init(DPDrag draggingScript)
    {
		base.Init(draggingScript);
		(draggingScript as DPDragOnColliders).collidersController.OnPointedObjectChanged += OnPointedObjectChangedHandler;
	}
	public override void Destroy()
	{
		base.Destroy();
		(draggingScript as DPDragOnColliders).collidersController.OnPointedObjectChanged -= OnPointedObjectChangedHandler;
	}

	public override void MoveOnUpdateWhenDragged(Vector3 targetPos)
    {
		if(moveInstantlyToTargetPos)
		{
			draggingScript.transform.position = targetPos;
			moveInstantlyToTargetPos = false;
		}
		else
		{
			base.MoveOnUpdateWhenDragged(targetPos);
		}
    }
	public void OnPointedObjectChangedHandler()
	{
		if(!interpolateBetweenObjects)
		{
			moveInstantlyToTargetPos = true;
		}
	}
}
}
