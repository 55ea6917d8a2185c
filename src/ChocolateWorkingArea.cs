/*
 * Runs the decorating table that takes a chocolate from the lift and sends it back. Awake hooks
 * the finish button, moves onPoint horizontally to a fixed viewport fraction, and initialises the
 * arm and the lift with this moveTime; Start then parks the table at offPoint. SlideIn moves the
 * table to onPoint, and MoveChocolate raises OnSlidedIn and brings the chocolate in, turned 180
 * degrees and scaled to 3. An accepted finish touch disables the arm, scales the chocolate back to
 * 1 and calls SlideOut, which passes it to the lift's GoDown.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class ChocolateWorkingArea : MonoBehaviour
{
    public Action OnSlidedIn;

    [SerializeField]
    private float screenViewportPosition = 0.3f;
    [SerializeField]
    private float moveTime = 0.5f;
    [SerializeField]
    private Transform onPoint;
    [SerializeField]
    private Transform offPoint;
    [SerializeField]
    private Transform chocolateInPoint;
    [SerializeField]
    private ChocolateLift lift;
    [SerializeField]
    private ChocolateFinishButton finishedButton;
    private Chocolate chocolate;
    [SerializeField]
    private ChocolateMachineArm machineArm;
    private bool isEnabled;

    private Vector3 tableScale;

    private void Awake()
    {
        finishedButton.OnTouch += OnFinishedButtonTouch;
        SetUpOnPoint();
        machineArm.Initialise(this);
        lift.Initialise(this, moveTime);
    }

    private void Start()
    {
        transform.DOMove(offPoint.position, moveTime);
    }

    private void OnDestroy()
    {
        finishedButton.OnTouch -= OnFinishedButtonTouch;
    }

    private void SetUpOnPoint()
    {
        Vector3 viewportPosition = Camera.main.WorldToViewportPoint(onPoint.position);
        // This keeps onPoint's y and z and sets x where the viewport x equals
        // screenViewportPosition; with 0.3, the table stops 30% of the way across the screen from
        // the left.
        onPoint.position = onPoint.position.CopyChangeX(Camera.main.ViewportToWorldPoint(viewportPosition.CopyChangeX(screenViewportPosition)).x);
    }

    private void OnFinishedButtonTouch()
    {
        // A touch is accepted only while enabled with a chocolate present and the arm in Idle,
        // Dragged or MoveBack.
        if (chocolate != null && isEnabled == true)
        {
            switch (machineArm.GetState())
            {
                case ChocolateMachineArmState.Idle:
                case ChocolateMachineArmState.Dragged:
                case ChocolateMachineArmState.MoveBack:
                    // Clearing isEnabled first blocks repeat touches during the 0.3-second
                    // scale-down.
                    isEnabled = false;
                    machineArm.Disable();
                    chocolate.MyTransform.DOScale(1f, 0.3f).OnComplete(SlideOut);
                    break;
                default:
                    break;
            }
        }
    }

    public void SlideIn(Chocolate newChocolate)
    {
        isEnabled = true;
        transform.DOMove(onPoint.position, moveTime).OnComplete(MoveChocolate);
        chocolate = newChocolate;
        machineArm.Enable();
        ChocolateSounds.Play("DecorativeSlideIn");
    }

    public void MoveChocolate()
    {
        if (OnSlidedIn != null) OnSlidedIn();
        // The move, the turn and the scale share a third of moveTime, so they finish together.
        chocolate.MyTransform.DOMove(chocolateInPoint.position, moveTime / 3f);
        chocolate.MyTransform.DORotate(Vector3.up * 180, moveTime / 3f);
        chocolate.MyTransform.DOScale(3f, moveTime / 3f);
    }

    public Chocolate GetChocolate()
    {
        return chocolate;
    }

    public void SlideOut()
    {
        transform.DOMove(offPoint.position, moveTime);
        lift.GoDown(chocolate);
        // The lift receives the chocolate before this field is cleared.
        chocolate = null;
        ChocolateSounds.Play("DecorativeSlideOut");
    }

    public bool IsEnabled()
    {
        return isEnabled;
    }
}
