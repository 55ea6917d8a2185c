/*
 * Drives a draggable machine arm that slides over a rail area around a chocolate while its head
 * follows the touch. Initialise records the rail bounds and the rest pose, subscribes to touch
 * events and starts a repeating idle hint shake. Touching the head switches to Dragged; in the
 * drag and snap states Update computes targets (FollowTouch) and LateUpdate eases toward them
 * (ApplyMove), which also classifies the rail edge and turns the wheel. Releasing the touch either
 * hands off to OnCustomise, stays on a snap point, or tweens back to rest. Snap/UnSnap,
 * Disable/Enable and the splash helpers are driven from outside.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using ZenvoRix;

[SelectionBase]
public class ChocolateMachineArm : MonoBehaviour
{
    public delegate void PositionHandler(ChocolateMachineArmPosition position);
    [SerializeField] private float headPositionOffset = 0.2f;
    [SerializeField] private List<ChocolateMachineHead> heads = new List<ChocolateMachineHead>();
    [SerializeField] private float goBackDuration = 1f;
    [SerializeField] private float followingSpeed = 10f;
    /// <summary>
    /// Largest horizontal distance, in world units, of the dragged head target from the arm's
    /// pivot.
    /// </summary>
    [SerializeField] private float dragRadius = 10f;
    /// <summary>
    /// Scales the per-frame rail blend, which also grows with how far the head is stretched from
    /// the pivot.
    /// </summary>
    [SerializeField] private float moveOnRailsSpeed = .2f;
    /// <summary>
    /// Seconds of idleness before the first hint shake, and also the wait between shakes.
    /// </summary>
    [SerializeField] private float timeToShowHint = 5f;

    [SerializeField] private ChocolateMachinesManager manager;
    [SerializeField] private Transform body, head, headVisual, wheel, dragDirection;
    [SerializeField] private LayerMask boundsMask, splashMask;
    [SerializeField] private Collider railCollider;
    [SerializeField] private GameObject[] splashParticles;
    [SerializeField] ChocolateMachineHead machineToEnableFirst;

    /// <summary>
    /// Current rail zone from RotateWheel and the last one reported; OnPositionChanged fires only
    /// when they differ.
    /// </summary>
    ChocolateMachineArmPosition armPosition = ChocolateMachineArmPosition.Middle, lastArmPosition = ChocolateMachineArmPosition.Middle;
    /// <summary>
    /// Handle of the looping move sound, or -1 when none is playing; every stop resets it to -1 so
    /// the sound is stopped once.
    /// </summary>
    private int armLoopSound = -1;
    private ChocolateWorkingArea workArea;
    private bool isBusy;
    private Chocolate chocolate;
    private float? headDistanceToChocolate;
    /// <summary>
    /// Finger that started the drag; null when none, so releases from other fingers are ignored.
    /// </summary>
    private int? touchID;
    /// <summary>
    /// Captured once from the rail collider; FollowTouch re-syncs its center each frame so it
    /// follows the collider, but its size never changes.
    /// </summary>
    private Bounds railBounds;
    private Vector3 startLocalPosition, startRotation, startHeadLocalPosition;
    private Quaternion startHeadVisualLocalRotation;
    private ChocolateMachineArmState state;
    private Vector2? touchPosition;
    /// <summary>
    /// Targets written in FollowTouch and consumed in ApplyMove; they persist between frames, so a
    /// frame without a new hit keeps the previous target.
    /// </summary>
    private Vector3 newHeadPosition;
    private Quaternion? newHeadVisualRotation, newWheelRotation;
    private Vector3 newPositionOnRails, lastPositionOnRails;
    private float speedOnRails;
    /// <summary>
    /// Drag-plane hits from this and the previous update; GetMouseMoveDistance reports their gap.
    /// </summary>
    private Vector3 mousePosition, lastMousePosition;
    private Plane dragPlane;
    private Transform snapPoint;

    private Transform _transform;
    public Transform MyTransform
    {
        get
        {
            if (_transform == null)
            {
                _transform = GetComponent<Transform>();
            }
            return _transform;
        }
    }

    /// <summary>
    /// Must run before use. chocolate is set only by Enable, and FollowTouch, ApplyMove and
    /// RotateBack dereference it, so Enable is expected before any drag.
    /// </summary>
    public void Initialise(ChocolateWorkingArea _workArea)
    {
        workArea = _workArea;
        

        // Bounds are read while the collider is still enabled, because a disabled collider reports
        // empty bounds; it is then disabled so it takes no part in physics queries.
        railBounds = railCollider.bounds;

        Debug.DrawLine(railBounds.min, railBounds.max, Color.cyan, 100f);

        railCollider.enabled = false;

        head.GetComponent<DPRaycastReceiver>().OnTouch += OnTouch;
        DPTouchEventSender.Instance.OnTouchUp += OnTouchReleaseAnywhere;

        startHeadLocalPosition = head.localPosition;
        startHeadVisualLocalRotation = headVisual.localRotation;
        startLocalPosition = transform.localPosition;
        startRotation = transform.rotation.eulerAngles;
        // The three points span dragDirection's forward and right axes, so drags are projected
        // onto that transform's local flat plane.
        dragPlane = new Plane(dragDirection.position, dragDirection.position + dragDirection.forward, dragDirection.position + dragDirection.right);

        foreach (ChocolateMachineHead machineHead in heads)
        {
            machineHead.Initialise(this, head);
        }

        state = ChocolateMachineArmState.Idle;
        Invoke("ShowHint", timeToShowHint);
    }

    private void OnDestroy()
    {
        head.GetComponent<DPRaycastReceiver>().OnTouch -= OnTouch;
        // The sender may already be gone during scene teardown, hence the null check.
        if (DPTouchEventSender.Instance != null)
        {
            DPTouchEventSender.Instance.OnTouchUp -= OnTouchReleaseAnywhere;
        }
    }


    /// <summary>
    /// Targets are computed here and applied in LateUpdate, after the frame's other Update calls,
    /// in the drag and snap states only.
    /// </summary>
    private void Update()
    {
        switch (state)
        {
            case ChocolateMachineArmState.Dragged:
            case ChocolateMachineArmState.DraggedSnaped:
            case ChocolateMachineArmState.Snapped:
                FollowTouch();
                break;
        }
    }

    private void LateUpdate()
    {
        switch (state)
        {
            case ChocolateMachineArmState.Dragged:
            case ChocolateMachineArmState.DraggedSnaped:
            case ChocolateMachineArmState.Snapped:
                ApplyMove();
                break;
        }
    }

    private void FollowTouch()
    {
        // Keeps railBounds centered on the collider, which matters if the machine moves.
        railBounds.center = railCollider.transform.position;       

        headDistanceToChocolate = GetDistanceToChocolate();

        touchPosition = GetTouch();
        newHeadVisualRotation = null;

        // Action On Drag
        if ((state == ChocolateMachineArmState.DraggedSnaped) || (state == ChocolateMachineArmState.Snapped))
        {
            // While snapped, the touch is ignored and the head aims at the snap point.
            newHeadPosition = snapPoint.position;
        }
        else
        {
            // Get New Positon On Drag


            if (touchPosition.HasValue)
            {
                var ray = Camera.main.ScreenPointToRay(touchPosition.Value);

                if (dragPlane.Raycast(ray, out var distance))
                {
                    lastMousePosition = mousePosition;
                    mousePosition = ray.GetPoint(distance);
                    Vector3 dragVector = (mousePosition - transform.position).CopyChangeY(0f);
                    // Example: dragRadius 10 and a hit 12 units east and 3 units above the pivot
                    // give a target 10 units east of the pivot at the hit's height.
                    newHeadPosition = Vector3.ClampMagnitude(dragVector, dragRadius) + transform.position.CopyChangeY(mousePosition.y);
                }
            }
        }

        // Action On Rails
        Vector3 relativeRailMousePosition = mousePosition - chocolate.MyTransform.position;
        // Casts horizontally from the chocolate toward the last drag point. A hit inside the rail
        // box is kept at the arm's height; one outside is clamped to the nearest box point; with
        // no hit, the old rail target stays.
        Ray rayTowardsMouse = new Ray(chocolate.MyTransform.position, relativeRailMousePosition.CopyChangeY(0f).normalized);
        Debug.DrawRay(rayTowardsMouse.origin, rayTowardsMouse.direction * railBounds.size.x, Color.blue, 10f);

        if (Physics.Raycast(rayTowardsMouse, out var hit, railBounds.size.x, boundsMask))
        {
            if(railBounds.Contains(hit.point))
            {
                newPositionOnRails = hit.point.CopyChangeY(transform.position.y);
            }
            else
            {
                newPositionOnRails = railBounds.ClosestPoint(hit.point);
            }
        }

            // Custom Animations
            if (OnFollowTouch != null)
		{
			// Subscribers may rewrite both targets by ref. newHeadVisualRotation was reset to null
			// above, so leaving it null makes ApplyMove ease the visual back to identity.
			OnFollowTouch(ref newHeadPosition, ref newHeadVisualRotation);
		}

}

/// <summary>
/// Clears only the snap target; the state is left unchanged.
/// </summary>
public void EnteredInteractionRange()
    {
        snapPoint = null;
    }


    /// <summary>
    /// Each step closes a fraction deltaTime*followingSpeed of the remaining gap; at 60 fps with
    /// speed 10 that is about 17% per frame.
    /// </summary>
    private void ApplyMove()
    {
        // Rotation
        Quaternion newRotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(newHeadPosition - transform.position), Time.deltaTime * followingSpeed);

        // hard code the up axis
        newRotation.eulerAngles = new Vector3(0f, newRotation.eulerAngles.y, 0f);
        // Only yaw is kept, so the arm never tilts toward a target that is higher or lower.
        transform.rotation = newRotation;

        newHeadPosition = Vector3.Lerp(head.transform.position, newHeadPosition, Time.deltaTime * followingSpeed);
        // The head is eased in world space, then converted to arm-local with x zeroed, so it moves
        // only in the arm's forward/up plane.
        head.transform.localPosition = transform.InverseTransformPoint(newHeadPosition).CopyChangeX(0f);

        // Head (only visual) rotation
        if (snapPoint)
        {
            headVisual.rotation = Quaternion.Lerp(headVisual.rotation, snapPoint.rotation, Time.deltaTime * followingSpeed);
        }
        else
        {
            if (newHeadVisualRotation.HasValue)
            {
                headVisual.localRotation = Quaternion.Lerp(headVisual.localRotation, newHeadVisualRotation.Value, Time.deltaTime * followingSpeed);
            }
            else
            {
                headVisual.localRotation = Quaternion.Lerp(headVisual.localRotation, Quaternion.identity, Time.deltaTime * followingSpeed);
            }
        }

        // Rails
        float t = Time.deltaTime * moveOnRailsSpeed * (head.transform.position - transform.position).magnitude;
        newPositionOnRails = Vector3.Lerp(transform.position, newPositionOnRails, t);

        // body needs to stick to chocolate machine
        Ray rayTowardsChoc = new Ray(newPositionOnRails, (newPositionOnRails - chocolate.MyTransform.position).CopyChangeY(0f).normalized);

        // Casts outward from the chocolate through the candidate point; a hit pulls the base onto
        // that boundary at arm height, then clamps it into the rail box.
        if (Physics.Raycast(rayTowardsChoc, out var hit, railBounds.extents.x, boundsMask))
        {
            newPositionOnRails = hit.point.CopyChangeY(transform.position.y);
            if (!railBounds.Contains(newPositionOnRails))
            {
                newPositionOnRails = railBounds.ClosestPoint(newPositionOnRails);
            }
        }

        // Vector3.zero serves as "no previous sample", so the first move reports speed 0 instead
        // of a jump from the origin.
        if (lastPositionOnRails == Vector3.zero)
        {
            speedOnRails = 0f;
        }
        else
        {
            speedOnRails = (lastPositionOnRails - newPositionOnRails).magnitude;
        }
        lastPositionOnRails = newPositionOnRails;
        // Volume is the distance moved this frame divided by 0.1; for example, 0.05 units gives
        // 0.5.
        if (armLoopSound >= 0) { ChocolateSounds.SetVolume(armLoopSound, speedOnRails/.1f); }

        
        MyTransform.position = newPositionOnRails;

        RotateWheel();
    }

    /// <summary>
    /// Classifies the base relative to the rail center with a 0.1 margin. Only a straight edge sets
    /// a wheel target; interior points and corners report Middle. Example: extents.z 2 and
    /// posDiff.z 1.95 ≥ 1.9 with x central gives Top and a backward-facing wheel.
    /// </summary>
    private void RotateWheel()
    {
        Vector3 posDiff = MyTransform.position - railBounds.center;
        float dif = 0.1f;
        bool xTop = false, xMid = false, xBottom = false, zMid = false, zLeft = false, zRight = false;

        if (posDiff.z >= railBounds.extents.z - dif) 
        {
            zRight = true;
        }
        else if (posDiff.z <= -(railBounds.extents.z - dif))
        {
            zLeft = true;
        }
        else
        {
            zMid = true;
        }

        if (posDiff.x < -(railBounds.extents.x - dif)) {
            xBottom = true;
        }
        else if (posDiff.x >  (railBounds.extents.x - dif))
        {
            xTop = true;
        }
        else
        {
            xMid = true;
        }

        newWheelRotation = null;
        armPosition = ChocolateMachineArmPosition.Middle;

        if (xMid)
        {
            
            if (zRight)
            {
                armPosition = ChocolateMachineArmPosition.Top;
                newWheelRotation = Quaternion.LookRotation(Vector3.back);
            }
            else if (zLeft)
            {
                armPosition = ChocolateMachineArmPosition.Bottom;
                newWheelRotation = Quaternion.LookRotation(Vector3.forward);
            }
            else
            {
                armPosition = ChocolateMachineArmPosition.Middle;
            }
        }
        else if (zMid)
        {
            if (xBottom)
            {
                armPosition = ChocolateMachineArmPosition.Left;
                newWheelRotation = Quaternion.LookRotation(Vector3.right);
            }
            else if (xTop)
            {
                armPosition = ChocolateMachineArmPosition.Right;
                newWheelRotation = Quaternion.LookRotation(Vector3.left);
            }
            else
            {
                armPosition = ChocolateMachineArmPosition.Middle;
            }
        }
        else
        {
            armPosition = ChocolateMachineArmPosition.Middle;
        }

        if (lastArmPosition != armPosition)
        {
            lastArmPosition = armPosition;
            if (OnPositionChanged != null)
            {
                OnPositionChanged(armPosition);
            }
        }

        // Off an edge the wheel keeps its last rotation, and newWheelRotation stays null.
        if (newWheelRotation.HasValue)
        {
            wheel.transform.rotation = Quaternion.Lerp(wheel.rotation, newWheelRotation.Value, Time.deltaTime * followingSpeed);
        }
    }

    /// <summary>
    /// Casts up to 10 units down on splashMask and spawns the prefab indexed by the chocolate
    /// colour's enum value, with a random yaw and parented like the hit object; destroyed after 100
    /// seconds. Requires chocolate to be set.
    /// </summary>
    public void PutSplash(Vector3 position)
    {
        Ray ray = new Ray(position, Vector3.down);
        if (Physics.Raycast(ray, out var rayHit, 10f, splashMask))
        {
            GameObject newSplash = Instantiate(splashParticles[(int)chocolate.GetChocolateColour()], position, Quaternion.Euler(new Vector3(0f, UnityEngine.Random.Range(-180, 180), 0f)));
            newSplash.transform.parent = rayHit.transform.parent;
            foreach (ParticleSystem splash in newSplash.gameObject.GetComponentsInChildren<ParticleSystem>())
            {
                splash.Play();
            }
            Destroy(newSplash, 100f);
        }
    }
    /// <summary>
    /// Same as PutSplash, but with the colour given by the caller, so no chocolate is needed.
    /// </summary>
    public void PutSplashOfColour(Vector3 position, ChocolateColour colour)
    {
        Ray ray = new Ray(position, Vector3.down);
        if (Physics.Raycast(ray, out var rayHit, 10f, splashMask))
        {
            GameObject newSplash = Instantiate(splashParticles[(int)colour], position, Quaternion.Euler(new Vector3(0f, UnityEngine.Random.Range(-180, 180), 0f)));
            newSplash.transform.parent = rayHit.transform.parent;
            foreach (ParticleSystem splash in newSplash.gameObject.GetComponentsInChildren<ParticleSystem>())
            {
                splash.Play();
            }
            Destroy(newSplash, 100f);
        }
    }

    /// <summary>
    /// In the editor the mouse position is returned even without a tracked touch; on devices only
    /// the drag finger is read.
    /// </summary>
    private Vector2? GetTouch()
    {
        Vector2? result = null;

        if (Application.isEditor)
        {
            result = Input.mousePosition;
        }
        else
        {
            if (touchID.HasValue)
	        {
                result = DPInput.GetTouch(touchID.Value).touchPosition;
            }
        }

        return result;
    }

    public float? GetDistanceToChocolate()
    {
        if (chocolate)
        {
            // Horizontal distance: the head is moved to the chocolate's height before measuring.
            return (chocolate.MyTransform.position - head.position.CopyChangeY(chocolate.MyTransform.position.y)).magnitude;
        }
        return null;
    }

    public float GetMouseMoveDistance()
    {
        // -1 signals that no touch is being tracked.
        float result = -1f;

        if (touchID.HasValue)
        {
            result = (mousePosition - lastMousePosition).magnitude;
        }
        return result;
    }

    public delegate void FollowTouchHandler(ref Vector3 newHeadPosition, ref Quaternion? newHeadVisualRotation);
    public event FollowTouchHandler OnFollowTouch;

    /// <summary>
    /// Whether OnCustomise is set decides what releasing a plain drag does.
    /// </summary>
    public Action OnCustomise;
    public Action OnDragStart, OnDragEnd;
    public event PositionHandler OnPositionChanged;

    /// <summary>
    /// Shakes only while Idle and reschedules itself after the shake completes. In any other state
    /// the loop stops until MoveBack schedules it again; CancelInvoke prevents duplicate pending
    /// calls.
    /// </summary>
    private void ShowHint()
    {
        if (state == ChocolateMachineArmState.Idle)
        {
            CancelInvoke("ShowHint");
            body.DOShakeRotation(1f, Vector3.forward * 45f, 5, 30f).OnComplete(() =>
            {
                Invoke("ShowHint", timeToShowHint);
            });
        }
    }

    public ChocolateMachineHead GetEnabledHead()
    {
        foreach (ChocolateMachineHead head in heads)
        {
            // Returns the first enabled head in list order, or null.
            if (head.isEnabled)
            {
                return head;
            }
        }
        return null;
    }

    /// <summary>
    /// Only Idle or MoveBack can start a drag. Running return tweens are completed so they don't
    /// fight the drag, the head collider is turned off, and the loop sound starts at volume 0 for
    /// ApplyMove to raise.
    /// </summary>
    private void OnTouch(DPRaycastHit rayHit)
    {
        switch (state)
        {
            case ChocolateMachineArmState.Idle:
            case ChocolateMachineArmState.MoveBack:
                isBusy = true;
                touchID = rayHit.touch.fingerId;
                head.GetComponent<Collider>().enabled = false;
                head.DOComplete(false);
                headVisual.DOComplete(false);
                transform.DOComplete(false);
                ChocolateSounds.Play("ArmMove");
                armLoopSound = ChocolateSounds.Play("ArmLoop");
                ChocolateSounds.SetVolume(armLoopSound, 0);
                state = ChocolateMachineArmState.Dragged;
                if (OnDragStart != null)
                {
                    OnDragStart();
                }
                break;
        }
        

        // Any touch on the head cancels the pending hint, even when the state does not change.
        CancelInvoke("ShowHint");
    }

    private void OnTouchReleaseAnywhere(DPTouch touch)
    {
        // Only the finger that started the drag ends it.
        if (touchID.HasValue && touchID.Value == touch.fingerId)
        {
            touchID = null;

            switch (state)
            {
                case ChocolateMachineArmState.Dragged:
                if (OnCustomise!= null)
                    {
                        state = ChocolateMachineArmState.Customising;
                        OnCustomise();
                    }
                    else
                    {
                        MoveBack();
                    }
                    break;
                case ChocolateMachineArmState.DraggedSnaped:
                    // Releasing over a snap point leaves the arm parked there in Snapped instead
                    // of returning.
                    state = ChocolateMachineArmState.Snapped;
                    break;
            }

            head.GetComponent<Collider>().enabled = true;

            if (OnDragEnd != null)
            {
                OnDragEnd();
            }

            if (armLoopSound >= 0) { ChocolateSounds.Stop(armLoopSound, 1f); armLoopSound = -1; }
        }
    }

    /// <summary>
    /// Ignored while Disabled; the state returns to Idle only when RotateBack's head-visual tween
    /// completes.
    /// </summary>
    public void MoveBack()
    {
        if (state != ChocolateMachineArmState.Disabled)
        {
            state = ChocolateMachineArmState.MoveBack;
            isBusy = false;
            touchID = null;
            RotateBack();

            Invoke("ShowHint", timeToShowHint);
        }
    }

    private void RotateBack()
    {
        Vector3 rotationToChocolate = Quaternion.LookRotation(chocolate.MyTransform.position - transform.position).eulerAngles;
        // The original pitch and roll are kept, with the yaw turned toward the chocolate.
        transform.DORotate(startRotation.CopyChangeY(rotationToChocolate.y), goBackDuration);
        head.DOLocalMove(startHeadLocalPosition, goBackDuration);
        headVisual.DOLocalRotate(startHeadVisualLocalRotation.eulerAngles, goBackDuration).OnComplete(() =>
        {
            state = ChocolateMachineArmState.Idle;
        });

        if (newWheelRotation.HasValue)
        {
            wheel.DORotate(newWheelRotation.Value.eulerAngles, goBackDuration);
        }
    }

    /// <summary>
    /// Drops the chocolate, so Enable must run before the arm can be used again; the position tween
    /// starts one second after the rotation and head tweens.
    /// </summary>
    public void Disable()
    {
        state = ChocolateMachineArmState.Disabled;
        head.GetComponent<Collider>().enabled = false;
        chocolate = null;
        touchID = null;

        transform.DORotate(startRotation, 0.5f);
        head.DOLocalMove(startHeadLocalPosition, 0.5f);
        transform.DOLocalMove(startLocalPosition, 0.5f).SetDelay(1f);

        foreach (ChocolateMachineHead head in heads)
        {
            head.Disable();
        }

        if (armLoopSound >= 0) { ChocolateSounds.Stop(armLoopSound, 1f); armLoopSound = -1; }
    }

    /// <summary>
    /// Fetches the chocolate from the work area and restores the rotation only; the position is
    /// left as it is.
    /// </summary>
    public void Enable()
    {
        state = ChocolateMachineArmState.Idle;
        head.GetComponent<Collider>().enabled = true;
        chocolate = workArea.GetChocolate();
        transform.DORotate(startRotation, goBackDuration);

        manager.ChangeHead(machineToEnableFirst);
    }

    /// <summary>
    /// Enters DraggedSnaped from any state and silences the loop sound.
    /// </summary>
    public void Snap(Transform pointToSnap)
    {
        state= ChocolateMachineArmState.DraggedSnaped;
        snapPoint = pointToSnap;
        if (armLoopSound >= 0) { ChocolateSounds.Stop(armLoopSound, 1f); armLoopSound = -1; }
    }

    /// <summary>
    /// While still held, this returns to free dragging; if already released onto the snap point,
    /// the arm goes back to rest.
    /// </summary>
    public void UnSnap()
    {
        if (state == ChocolateMachineArmState.DraggedSnaped)
        {
            state = ChocolateMachineArmState.Dragged;
        }
        else if (state == ChocolateMachineArmState.Snapped)
        {
            MoveBack();
        }
        snapPoint = null;
    }

    public ChocolateMachineArmState GetState()
    {
        return state;
    }

    public Bounds GetInteractionBounds()
    {
        return railBounds;
    }

    public Chocolate GetChocolate()
    {
        return chocolate;
    }
}
