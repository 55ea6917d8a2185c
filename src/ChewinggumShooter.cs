/*
 * A slingshot-style launcher. Touching it while idle starts stretching: the touch is raycast onto
 * dragMask, and a nearby free gum is pulled in and held at the head. Dragging more than 0.5 units
 * away switches to aiming, which turns the shooter opposite the drag within ±maxAngle and lights a
 * side area inside a 16–37° band. Releasing the same finger shoots any held gum with an impulse,
 * then rotates back and returns to idle. Update reads input and attracts gum; LateUpdate turns the
 * shooter and then pins the gum.
 */
using DG.Tweening;
using UnityEngine;
using ZenvoRix;

[RequireComponent(typeof(DPRaycastReceiver), typeof(SphereCollider))]
[SelectionBase]
public class ChewinggumShooter : MonoBehaviour
{
    [SerializeField]
    private float distanceToAttract = 2;
    [SerializeField]
    private float distanceToGrab = 0.2f;
    [SerializeField]
    private float attractingSpeed = 1;
    [SerializeField]
    private float force = 1;
    [SerializeField]
    private float maxAngle = 63;
    [SerializeField]
    private Transform head;
    [SerializeField]
    private LayerMask grabMask;
    [SerializeField]
    private LayerMask dragMask;

    /// <summary>
    /// Aim angles strictly between these, in degrees, light the area on that side; the check uses
    /// the unclamped angle.
    /// </summary>
    private float angleToLightMin = 16.0f;
    private float angleToLightMax = 37.0f;

    [SerializeField]
    private Renderer leftArea;
    [SerializeField]
    private Renderer rightArea;
    /// <summary>
    /// Tracking the lit state starts each fade tween once per change, not once every frame.
    /// </summary>
    private bool leftLit = false;
    private bool rightLit = false;
    private string blendValue = "_BlendValue";

    [SerializeField]
    private Transform bodyModel;
    [SerializeField]
    private Renderer arrow;
    [SerializeField]
    private float lineTiling = 1.0f;
    [SerializeField]
    private Transform hintAnimation;
    private Vector3 startLocalRotation;

    [SerializeField]
    private ChewinggumShooterLED[] leds;

    [SerializeField]
    private FinishRailHelper railHelper;

    /// <summary>
    /// Cleared by the first grab, so the intro hint plays only until a gum has been caught.
    /// </summary>
    private bool firstTime = true;

    private Vector3 forceToApply;
    private State state;
    private Transform _transform;
    /// <summary>
    /// Finger that started the stretch; releases by other fingers are ignored.
    /// </summary>
    private int? touchID = null;
    /// <summary>
    /// Last point where the touch ray hit dragMask; it keeps its old value on frames when the ray
    /// misses.
    /// </summary>
    private Vector3 newPos;
    /// <summary>
    /// World position of the head at rest, used as the zero direction for aiming.
    /// </summary>
    private Vector3 startHeadPos;
    private Chewinggum gum;
    private Plane dragPlane;

    private bool canShowHint = true;

    private enum State
    {
        idle = 0,
        startStreching,
        aiming,
        shoot,
        backToIdle,
    }

    void Awake()
    {
        _transform = GetComponent<Transform>();
        dragPlane = new Plane(_transform.position, _transform.position + _transform.forward, _transform.position + _transform.right);
        startHeadPos = head.position;
        startLocalRotation = _transform.localRotation.eulerAngles;
        GetComponent<DPRaycastReceiver>().OnTouch += OnTouch;
        // Releases come from the global touch sender, so lifting the finger anywhere on screen
        // ends the shot.
        DPTouchEventSender.Instance.OnTouchUp += OnTouchReleaseAnywhere;
        state = State.idle;
    }

    void OnDestroy()
    {
        GetComponent<DPRaycastReceiver>().OnTouch -= OnTouch;
        if (DPTouchEventSender.Instance != null)
        {
            DPTouchEventSender.Instance.OnTouchUp -= OnTouchReleaseAnywhere;
        }
    }

    void OnTouch(DPRaycastHit rayHit)
    {
        if (state == State.idle)
        {
            touchID = rayHit.touch.fingerId;

            state = State.startStreching;
            arrow.material.DOFloat(1.0f, "_Alpha", 0.3f);
        }
    }

    void OnTouchReleaseAnywhere(DPTouch touch)
    {
        if (touchID.HasValue && touchID.Value == touch.fingerId)
        {
            rightArea.material.DOFloat(0.0f, blendValue, 0.25f);
            leftArea.material.DOFloat(0.0f, blendValue, 0.25f);
            rightLit = false;
            leftLit = false;

            switch (state)
            {
                // Releasing while still stretching shoots with the half force set in LateUpdate:
                // with force 1 the impulse is 0.5 rather than 1.
                case State.startStreching:
                    if (gum)
                    {
                        ShootGum();
                    }

                    // backToIdle keeps new touches out until the 0.3 s return rotation completes.
                    state = State.backToIdle;
                    _transform.DOLocalRotate(startLocalRotation, 0.3f).OnComplete(() => { state = State.idle; });
                    break;
                case State.aiming:
                    if (gum)
                    {
                        ShootGum();
                    }

                    state = State.backToIdle;
                    _transform.DOLocalRotate(startLocalRotation, 0.3f).OnComplete(() => { state = State.idle; });
                    break;
            }

            arrow.material.DOFloat(0.0f, "_Alpha", 0.3f);
            // Hint pulses stay off for 3 s after each release.
            canShowHint = false;
            Invoke("EnableHint", 3.0f);
        }
    }

    void Update()
    {
        switch (state)
        {
            case State.startStreching:
                {
                    // touchID always has a value here, since only OnTouch enters this state and it
                    // sets touchID first.
                    var screenRay = Camera.main.ScreenPointToRay(DPInput.GetTouch(touchID.Value).touchPosition);
                    RaycastHit rayHit;
                    if (Physics.Raycast(screenRay, out rayHit, 200.0f, dragMask.value))
                    {
                        newPos = rayHit.point;
                    }

                    if (!gum)
                    {
                        //magnet
                        Collider[] collidersInReach = Physics.OverlapSphere(head.position, distanceToAttract, grabMask.value);
                        // Only the first collider found is considered; if that gum is busy,
                        // nothing is pulled this frame.
                        if (collidersInReach.Length > 0)
                        {
                            // This local shadows the gum field, which stays null until GrabGum
                            // assigns it.
                            var gum = collidersInReach[0].GetComponent<Chewinggum>();

                            if (!gum.IsBusy())
                            {
                                // Each frame moves the gum deltaTime × attractingSpeed of the
                                // remaining gap (about 1/60 of it at 60 fps with speed 1) until it
                                // is closer than distanceToGrab.
                                gum.MyTransform.position = Vector3.Lerp(gum.MyTransform.position, head.position, Time.deltaTime * attractingSpeed);

                                if ((head.position - gum.MyTransform.position).magnitude < distanceToGrab)
                                {
                                    GrabGum(gum);
                                }
                            }
                        }
                    }
                    break;
                }
            case State.aiming:
                {
                    // Same input and attraction as while stretching, so a gum can still be caught
                    // after aiming starts.
                    var screenRay = Camera.main.ScreenPointToRay(DPInput.GetTouch(touchID.Value).touchPosition);
                    RaycastHit rayHit;
                    if (Physics.Raycast(screenRay, out rayHit, 200.0f, dragMask.value))
                    {
                        newPos = rayHit.point;
                    }

                    if (!gum)
                    {
                        //magnet
                        Collider[] collidersInReach = Physics.OverlapSphere(head.position, distanceToAttract, grabMask.value);
                        if (collidersInReach.Length > 0)
                        {
                            var gum = collidersInReach[0].GetComponent<Chewinggum>();

                            if (!gum.IsBusy())
                            {
                                gum.MyTransform.position = Vector3.Lerp(gum.MyTransform.position, head.position, Time.deltaTime * attractingSpeed);

                                if ((head.position - gum.MyTransform.position).magnitude < distanceToGrab)
                                {
                                    GrabGum(gum);
                                }
                            }
                        }
                    }
                    break;
                }
        }
    }

    void LateUpdate()
    {
        switch (state)
        {
            case State.startStreching:
                {
                    // Half force until the drag passes 0.5 units from the shooter and aiming takes
                    // over.
                    forceToApply = _transform.forward * force / 2;

                    if (GetDistance() > 0.5f)
                    {
                        state = State.aiming;
                    }
                    break;
                }
            case State.aiming:
                {
                    // Points from the touch back through the shooter, so dragging away aims the
                    // opposite way.
                    var aim = _transform.position - newPos;
                    // Rest direction from the shooter to the head, flattened to horizontal so the
                    // angle is a pure yaw.
                    var fromTransform = startHeadPos - _transform.position;
                    fromTransform.y = 0;
                    var angle = Vector3.Angle(fromTransform, aim);

                    // +1 when the aim lies clockwise of the rest direction seen from above (a zero
                    // cross product also gives +1); positive lights the right area and turns
                    // right.
                    var sign = Mathf.Sign(Vector3.Dot(Vector3.up, Vector3.Cross(fromTransform, aim)));

                    // With maxAngle 63, a 50° drag to the left gives -50, and a 90° drag to the
                    // right is clamped to +63.
                    float finalAngle = Mathf.Clamp(angle * sign, -maxAngle, maxAngle);

                    // For example, 20° to one side lights that side's area, while 50° lights
                    // neither area.
                    if (angle < angleToLightMax && angle > angleToLightMin)
                    {
                        if (sign > 0)
                        {
                            if (!rightLit)
                            {
                                rightArea.material.DOFloat(1.0f, blendValue, 0.25f);
                                rightLit = true;
                            }
                        }
                        else
                        {
                            if (!leftLit)
                            {
                                leftArea.material.DOFloat(1.0f, blendValue, 0.25f);
                                leftLit = true;
                            }
                        }
                    }
                    else
                    {
                        if (rightLit)
                        {
                            rightArea.material.DOFloat(0.0f, blendValue, 0.25f);
                            rightLit = false;
                        }
                        if (leftLit)
                        {
                            leftArea.material.DOFloat(0.0f, blendValue, 0.25f);
                            leftLit = false;
                        }

                    }


                    // Rotates the rest direction by finalAngle about world up, and eases 30% of
                    // the way there on each LateUpdate.
                    var finalDir = (Quaternion.Euler(Vector3.up * finalAngle) * fromTransform).normalized;
                    _transform.rotation = Quaternion.Lerp(_transform.rotation, Quaternion.LookRotation(finalDir), 0.3f);

                    // Full force along the new facing; ShootGum applies this value as an impulse.
                    forceToApply = _transform.forward * force;
                    break;
                }
        }

        // Runs after the rotation, so a held gum sits exactly at the head every frame.
        if (gum)
        {
            gum.MyTransform.position = head.position;
        }
    }

    void OnTriggerEnter(Collider col)
    {
        // A gum entering the trigger before the first grab turns bodyModel to zero local rotation
        // over 1 s.
        if (firstTime && col.GetComponent<Chewinggum>())
        {
            ShowHint();
        }

        // Pulses hintAnimation for any collider entering, except within 3 s after a release.
        if (canShowHint)
        {
            hintAnimation.DOScale(1.2f, 0.2f).OnComplete(() => { hintAnimation.DOScale(1.0f, 0.2f); });
        }
    }

    void GrabGum(Chewinggum newGum)
    {
        gum = newGum;
        gum.Grab();
        firstTime = false;
        gum.DisablePhysics();

        ChewinggumSounds.Play("PinballSucked");

        foreach (ChewinggumShooterLED led in leds)
        {
            led.StartWork();
        }

        // A customised gum opens the finish rail; FinishRailHelper acts only on the first such
        // call.
        if (gum.IsCustomised())
        {
            railHelper.AllowGumsPass();
        }
    }

    void ShootGum()
    {
        gum.MyTransform.parent = null;
        gum.EnablePhysics();
        gum.MyCollider.enabled = true;

        // Zeroing the velocity first makes the launch speed depend only on the impulse.
        gum.MyRigidbody.velocity = Vector3.zero;
        gum.MyRigidbody.AddForce(forceToApply, ForceMode.Impulse);
        Debug.DrawRay(gum.MyTransform.position, forceToApply, Color.magenta, 10.0f);

        ChewinggumSounds.Play("PinballShoot"); 
        // Clearing gum stops LateUpdate pinning it and lets Update's magnet look for the next gum.
        gum = null;
        foreach (ChewinggumShooterLED led in leds)
        {
            led.StopWork();
        }
    }

    void ShowHint()
    {
        bodyModel.DOLocalRotate(Vector3.zero, 1.0f);
    }

    void EnableHint()
    {
        canShowHint = true;
    }

    float GetDistance()
    {
        return (_transform.position - newPos).magnitude;
    }
}
