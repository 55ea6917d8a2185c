/*
 * Turns this object around dragCenter's up axis while a finger that touched it is held. The touch
 * handler stores the finger id. Each frame, Update projects that finger's screen position onto the
 * sphere collider or onto a plane through dragCenter. It then rotates by the signed angle between
 * the previous and current vectors from dragCenter, scaled by dragSpeed. Lifting that same finger,
 * found through the global touch-up event, ends the drag and raises OnDragEnd.
 */
using UnityEngine;
using ZenvoRix;

[RequireComponent(typeof(DPRaycastReceiver), typeof(SphereCollider))]
public class ChocolateDragRotate : MonoBehaviour
{
    public delegate void DragRotateHandler(float angle);

    [Tooltip("Rotates around the up-vector of this transform")]
    [SerializeField]
    protected Transform dragCenter;
    [SerializeField] private Camera camera;

    [SerializeField]
    [Range(0f, 10f)]
    private float dragSpeed = 1f;
    [SerializeField] private bool useCollider;
    public System.Action OnDragStart;
    public System.Action OnDragEnd;

    private int? fingerID = null;
    private Vector3? dragPosition;
    private Vector3? lastDragPosition;

    public event DragRotateHandler OnDragging;
    Collider sphere;
    Transform _transform;
    Plane plane;

    private void Awake()
    {
        this.GetComponent<DPRaycastReceiver>().OnTouch += OnTouch;
        DPTouchEventSender.Instance.OnTouchUp += OnTouchRelease;
        sphere = GetComponent<SphereCollider>();
        _transform = GetComponent<Transform>();
        // The plane passes through dragCenter and is spanned by its right and forward axes, so it
        // is perpendicular to its up axis. It is built once here, so it keeps dragCenter's pose at
        // Awake.
        plane = new Plane(dragCenter.position, dragCenter.position + dragCenter.right, dragCenter.position + dragCenter.forward);
    }

    private void OnDestroy()
    {
        this.GetComponent<DPRaycastReceiver>().OnTouch -= OnTouch;
        if (DPTouchEventSender.Instance != null)
        {
            DPTouchEventSender.Instance.OnTouchUp -= OnTouchRelease;
        }
    }

    public void StopDragging()
    {
        // Clearing the finger stops Update from rotating; calling this directly does not raise
        // OnDragEnd.
        fingerID = null;
    }

    private void OnTouch(DPRaycastHit rayHit)
    {
        fingerID = rayHit.touch.fingerId;

        dragPosition = GetWorldPosition();
        lastDragPosition = dragPosition;

        if (OnDragStart != null)
        {
            OnDragStart();
        }
    }

    private void OnTouchRelease(DPTouch touch)
    {
        if (fingerID.HasValue && fingerID.Value == touch.fingerId)
        {
            StopDragging();
            if (OnDragEnd != null)
            {
                OnDragEnd();
            }
        }
    }

    private void Update()
    {
        if (fingerID.HasValue)
        {
            // The previous position is kept even when it was null. A frame where the ray misses
            // therefore skips rotation both for that frame and for the next one.
            lastDragPosition = dragPosition;
            dragPosition = GetWorldPosition();

            if (dragPosition.HasValue && lastDragPosition.HasValue)
            {

                Vector3 lastDragVector = lastDragPosition.Value - dragCenter.position;
                Vector3 dragVector = dragPosition.Value - dragCenter.position;

                // Vector3.Angle is never negative, so the sign of the cross product along
                // dragCenter's local up gives the turn direction. For example, a 10° swing with
                // dragSpeed 2 becomes +20° or -20°.
                Vector3 cross = Vector3.Cross(lastDragVector, dragVector);

                cross = dragCenter.InverseTransformVector(cross);

                float crossMod = Mathf.Sign(cross.y);

                float dragAngle = Vector3.Angle(lastDragVector, dragVector) * dragSpeed * crossMod;

                _transform.Rotate(dragCenter.up, dragAngle);

                if (OnDragging != null)
                    OnDragging(dragAngle);

            }
        }
    }

    private Vector3? GetWorldPosition()
    {
        // Called only after fingerID is set: from OnTouch, and from Update inside its HasValue
        // check. It returns null when the ray misses the sphere within 100 units, or when it is
        // parallel to the plane or points away from it.
        var touchPosition = DPInput.GetTouch(fingerID.Value).touchPosition;
        Ray ray = camera.ScreenPointToRay(touchPosition);
        if (useCollider)
        {
            RaycastHit hit;
            if (sphere.Raycast(ray, out hit, 100))
            {
                return hit.point;
            }
        }
        else
        {
            float dist;
            if (plane.Raycast(ray, out dist))
            {
                return ray.GetPoint(dist);
            }
        }

        return null;
    }
}
