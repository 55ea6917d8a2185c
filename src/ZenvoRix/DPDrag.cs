/*
 * Abstract base for an object dragged by one finger. A touch on its DPRaycastReceiver starts the
 * drag, recording the touch, the camera that hit it and the finger's screen offset, and turning
 * Rigidbody gravity off; global touching and touch-up events then follow the same fingerId until
 * release restores gravity. Subclasses move the object through the virtual ApplySpecificBehaviour
 * hooks, which Update and FixedUpdate pick by drag state, and LateUpdate keeps it inside the drag
 * camera's view.
 */
using UnityEngine;

namespace ZenvoRix {
[RequireComponent( typeof(Rigidbody) )]
[RequireComponent( typeof(DPRaycastReceiver) )]
public abstract class DPDrag : MonoBehaviour {


	public delegate void DragHandler(DPDrag drag);
	public event DragHandler OnDragStart;
	public event DragHandler OnDragStop;
	public event DragHandler OnDragStopByScript;

	[HideInInspector]
	public bool clampIntoScreen = true;
	[HideInInspector]
	public bool showAdvancedOptions = false;
	[HideInInspector]
	public bool keepInitialTouchOffset = false;
	protected Camera raycastCamera;
	protected Vector2 initialOffset;
    
    bool gravityWasActive;
	DPRaycastReceiver touchReceiver;
    bool isDragDisabled = false;

	public bool isInSurface { get; set; }
    public DPTouch currentTouch { get; protected set; }
    public bool userDragging
    {
        // False while disabled, even if a touch is still stored.
        get { return !isDragDisabled && currentTouch != null; }
	}

	//PROTECTED METHODS:
	
	protected virtual void ApplySpecificBehaviourWhileDragging(){	}
	protected virtual void ApplySpecificBehaviourOnUpdateWhenNotDragged(){	}
	protected virtual void ApplySpecificBehaviourOnFixedUpdateWhenDragged(){	}
	protected virtual void ApplySpecificBehaviourOnFixedUpdateWhenNotDragged(){	}
	protected virtual void ApplySpecificBehaviourOnTouch(DPRaycastHit raycastHit){	}
	protected virtual void ApplySpecificBehaviourOnReleased(DPTouch releasedTouch){	}
	
	//TOUCH EVENT HANDLERS:
	
	protected void Awake()
	{
		touchReceiver = GetComponent<DPRaycastReceiver>();
        touchReceiver.OnTouch += HandleOnTouch;
        
        // The global sender's events are subscribed here and removed in OnDestroy, which checks
        // that the sender still exists.
        DPTouchEventSender.Instance.OnTouching += HandleOnTouching;
        DPTouchEventSender.Instance.OnTouchUp += HandleOnReleaseAnywhere;
    }
    
	protected void OnDestroy()
	{
		if(touchReceiver != null)
		{
        	touchReceiver.OnTouch -= HandleOnTouch;
		}
		if(DPTouchEventSender.Instance != null)
		{
	        DPTouchEventSender.Instance.OnTouching -= HandleOnTouching;
	        DPTouchEventSender.Instance.OnTouchUp -= HandleOnReleaseAnywhere;
		}
    }
    
	protected void Update()
	{
        if(!userDragging)
		{
            ApplySpecificBehaviourOnUpdateWhenNotDragged();
        }
    }
    /// <summary>
    /// Runs after every script's Update, so movement made this frame is clamped before rendering.
    /// </summary>
    protected void LateUpdate()
	{
        ApplyClamping();
    }
    
	protected void FixedUpdate()
	{
        if(userDragging)
		{
			ApplySpecificBehaviourOnFixedUpdateWhenDragged();
        }
		else
		{
            ApplySpecificBehaviourOnFixedUpdateWhenNotDragged();
        }
    }

    protected void HandleOnTouch(DPRaycastHit raycastHit)
	{
        // A second touch on the receiver is ignored while a drag is active.
        if(!isDragDisabled && !userDragging)
		{
            currentTouch = raycastHit.touch;
            raycastCamera = raycastHit.camera;

			// Computed before gravity is switched off, from the camera and touch just stored.
			initialOffset = CalculateInitialOffset();
			gravityWasActive = GetComponent<Rigidbody>().useGravity;
			GetComponent<Rigidbody>().useGravity = false;
			ApplySpecificBehaviourOnTouch(raycastHit);
			if(OnDragStart != null)
			{
				OnDragStart(this);
			}
        }
    }
	protected void HandleOnTouching(DPTouch touch)
	{
        if(!isDragDisabled && currentTouch != null)
		{
            if(touch.fingerId == currentTouch.fingerId)
			{
                currentTouch = touch;
            }
			// Runs for every touching event while a drag is active, including other fingers; only
			// a matching fingerId replaces currentTouch.
			ApplySpecificBehaviourWhileDragging();
        }
	}
	protected void HandleOnReleaseAnywhere(DPTouch touch)
	{
        if(!isDragDisabled && currentTouch != null && currentTouch.fingerId == touch.fingerId)
		{
            raycastCamera = null;
			// Gravity is restored only if it was on when the drag began; an object that started
			// without gravity keeps it off.
			if(gravityWasActive)
			{
				GetComponent<Rigidbody>().useGravity = true;
			}
			ApplySpecificBehaviourOnReleased(touch);
			if(OnDragStop != null)
			{
				OnDragStop(this);
			}
            currentTouch = null;
        }
	}


	/// <summary>
	/// Ends a drag from code with the same restore steps as a finger release, but raises
	/// OnDragStopByScript and passes currentTouch as the released touch.
	/// </summary>
	public void StopDragging()
	{
		raycastCamera = null;
		if(gravityWasActive)
		{
			GetComponent<Rigidbody>().useGravity = true;
		}
		ApplySpecificBehaviourOnReleased(currentTouch);
		if(OnDragStopByScript != null)
		{
			OnDragStopByScript(this);
		}
		currentTouch = null;
	}

    /// <summary>
    /// Ends any active drag silently: gravity is restored and the touch cleared, with no
    /// ApplySpecificBehaviourOnReleased call and no stop event. While disabled, touches are
    /// ignored.
    /// </summary>
    public void Disable()
    {
        if (!isDragDisabled)
        {
            isDragDisabled = true;
            if(currentTouch != null)
            {
                raycastCamera = null;
                if(gravityWasActive)
                {
                    GetComponent<Rigidbody>().useGravity = true;
                }
                currentTouch = null;
            }
        }
    }
    public void Enable()
    {
        if (isDragDisabled)
        {
            isDragDisabled = false;
        }
    }


	protected virtual void ApplyClamping()
	{
		if(clampIntoScreen && raycastCamera != null)
		{
			transform.position = ClampIntoScreen(transform.position, raycastCamera);
		}
	}

	/// <summary>
	/// Finger position minus the object's screen position: object at (100,200) and touch at
	/// (110,190) give (10,-10); screen depth is dropped.
	/// </summary>
	private Vector3 CalculateInitialOffset()
	{
		Vector2 pointA = raycastCamera.WorldToScreenPoint(transform.position);
		Vector2 pointB = currentTouch.touchPosition;
		
		return pointB - pointA;
	}

	/// <summary>
	/// Only x and y are clamped to the 0..1 viewport range and depth is kept: viewport (1.3, 0.5,
	/// 10) becomes (1, 0.5, 10), the right edge at the same distance.
	/// </summary>
	protected Vector3 ClampIntoScreen(Vector3 position, Camera cam)
	{
		Vector3 pos = cam.WorldToViewportPoint(position);
		pos.x = Mathf.Clamp01(pos.x);
		pos.y = Mathf.Clamp01(pos.y);
		return cam.ViewportToWorldPoint(pos);
	}
	
	
}
}
