/*
 * Drags the object across the colliders set up in a DPColliderSurfaceController. Each touching
 * event raycasts the finger onto those colliders and hands the point to the serialized
 * DPMultiSurfacesDragObjectLerper, which moves the object in Update and again in FixedUpdate from
 * the same stored target. When the object is not dragged, on release and after screen clamping,
 * the lerper is called too.
 */
using UnityEngine;

namespace ZenvoRix {
[RequireComponent(typeof(DPColliderSurfaceController))]
public class DPDragOnColliders : DPDrag {
	[Header("Drag On Colliders Settings")]
	[HideInInspector]
	public DPMultiSurfacesDragObjectLerper dragObjectLerper;
	
	public bool alignObjectWithColliderNormal { get; set; }
	public DPColliderSurfaceController collidersController { get; private set; }

	Vector3 targetPos;
	Vector3 lastPosition = Vector3.zero;
	
	/// <summary>
	/// collidersController must be set before dragObjectLerper.Init, which subscribes to its
	/// OnPointedObjectChanged; base.Awake then hooks up the touch events.
	/// </summary>
	protected void Awake()
	{
		collidersController = GetComponent<DPColliderSurfaceController>();
		collidersController.Init(this);
		dragObjectLerper.Init(this);
		base.Awake();
    }
    
	protected void OnDestroy()
	{
		base.OnDestroy();
		dragObjectLerper.Destroy();
	}

	protected override void ApplySpecificBehaviourWhileDragging ()
	{
        // When the ray misses every collider the last hit point comes back, so the target stays
        // where it was.
        targetPos = GetFingerPositionOnSurface(currentTouch.touchPosition);
        isInSurface = collidersController.InSurface();
        dragObjectLerper.MoveOnUpdateWhenDragged(targetPos);
    }
    protected override void ApplySpecificBehaviourOnUpdateWhenNotDragged ()
	{
		dragObjectLerper.MoveOnUpdateWhenNotDragged();
    }

	protected override void ApplySpecificBehaviourOnFixedUpdateWhenDragged()
	{
		dragObjectLerper.MoveOnFixedUpdateWhenDragged(targetPos);
	}
	protected override void ApplySpecificBehaviourOnFixedUpdateWhenNotDragged()
	{
		dragObjectLerper.MoveOnFixedUpdateWhenNotDragged();
    }
    protected override void ApplySpecificBehaviourOnReleased(DPTouch releasedTouch)
	{
		dragObjectLerper.OnEndDrag(releasedTouch);
    }
    protected override void ApplyClamping()
	{
		Vector3 prevPos = transform.position;
		if(clampIntoScreen && raycastCamera != null)
		{
			transform.position = ClampIntoScreen(transform.position, raycastCamera);
		}
		// The lerper is told only when clamping actually moved the object.
		bool clamped = transform.position != prevPos;
		if(clamped)
		{
			dragObjectLerper.OnClamping();
		}
    }

	protected Vector3 GetFingerPositionOnSurface(Vector3 touchScreenCoords)
	{
        return collidersController.RaycastTouchPointOnColliders(touchScreenCoords, raycastCamera, gameObject);
    }

	void RecalculateOffsetFromSurfaceIfNeeded()
	{
		if(!userDragging && lastPosition != transform.position && !isInSurface)
		{
			lastPosition = transform.position;
		}
	}
}
}
