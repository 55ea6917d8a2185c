using UnityEngine;
using UnityEngine.Events;
using System;
using ZenvoRix;
using DG.Tweening;

/// <summary>
/// Runs a gum machine through a cycle of states. While the machine sleeps, a gum that passes the
/// entrance is pulled inside; touches keep the machine working, and it later goes to sleep and
/// releases the gum. Entering moves the gum along a path with its physics off, disables the
/// machine's bumper and takes the gum out of the gravity area. Wrap sends the gum to the exit point
/// and back into the area, and ExitMachine returns the machine to sleeping. OnMachineEnter and
/// OnMachineExit let other components react.
/// </summary>
public class ChewinggumMachine : BaseMachine
{
    /// <summary>
    /// Plain Action fields, raised on entry and on exit; they stay null until something subscribes.
    /// </summary>
    public Action OnMachineEnter;
    public Action OnMachineExit;
    public Action OnSnapped;

    [SerializeField]
    protected ChewinggumMachineEntrance entrance;
    [SerializeField]
    protected Transform middlePoint;
    [SerializeField]
    protected Transform startPoint;
    [SerializeField]
    protected Transform exitPoint;
    [SerializeField]
    protected float moveTime;
    [SerializeField]
    protected DPRaycastReceiver changeButton;
    [SerializeField]
    protected ChewinggumBumper bumper;

    [SerializeField]
    private Animator enviornmentPart;
    [SerializeField]
    private Animator unwrappedPart;
    [SerializeField]
    private ChewinggumMachineChecker checker;
    [SerializeField]
    private ChewinggumGravitationArea gravityArea;

    /// <summary>
    /// Seconds the machine stays working after the last touch before it turns off.
    /// </summary>
    private float timeToTurnOff = 3f;
    protected State state;

    protected virtual void Awake()
    {
        if (changeButton)
        {
            changeButton.OnTouch += OnTouchButton;
        }

        entrance.OnGumEntered += OnGumEntered;

        foreach (DPRaycastReceiver machinePart in GetComponentsInChildren<DPRaycastReceiver>())
        {
            machinePart.OnTouch += TurnOn;
            machinePart.OnTouching += TurnOn;
        }
        foreach (DPRaycastReceiver machinePart in GetComponents<DPRaycastReceiver>())
        {
            machinePart.OnTouch += TurnOn;
        }

        state = State.sleeping;
    }

    protected virtual void OnDestroy()
    {
        if (changeButton)
        {
            changeButton.OnTouch -= OnTouchButton;
        }

        entrance.OnGumEntered -= OnGumEntered;

        foreach (DPRaycastReceiver machinePart in GetComponentsInChildren<DPRaycastReceiver>())
        {
            machinePart.OnTouch -= TurnOn;
            machinePart.OnTouching -= TurnOn;
        }
        foreach (DPRaycastReceiver machinePart in GetComponents<DPRaycastReceiver>())
        {
            machinePart.OnTouch -= TurnOn;
        }
    }

    /// <summary>
    /// Empty hook: subclasses supply the button's behaviour, and the intro sequence calls it with a
    /// null hit.
    /// </summary>
    public virtual void OnTouchButton(DPRaycastHit rayHit) { }


    private void OnGumEntered(Chewinggum newGum)
    {
        // Only a sleeping machine accepts a gum; entries in any other state are ignored, so a
        // second gum cannot enter mid-cycle.
        switch (state)
        {
            case State.sleeping:
                EnterMachine(newGum);
                state = State.unwrapping;
                break;
        }
    }

    //Gum
    public override void EnterMachine(Candy newGum)
    {
        base.EnterMachine(newGum);
        // Arms the checker with this gum so that other gums reaching it are moved out while this
        // one travels in.
        checker.Enable(newGum as Chewinggum);

        (newGum as Chewinggum).SetCustomised();

        // Clears triggers left over from earlier cycles so that a stale one cannot follow the
        // MakeBig set below.
        ResetAnimatorsTriggers();

        // Kinematic, with its collider off, the gum follows the tween without physics working
        // against it. Both are restored when the path completes.
        candyInside.MyRigidbody.isKinematic = true;
        candyInside.MyCollider.enabled = false;
        candyInside.IsInMachine = true;

        Vector3[] path = new[] { middlePoint.position, startPoint.position };
        // Travels through middlePoint to startPoint in moveTime seconds, slowing toward the end.
        candyInside.MyTransform.DOPath(path, moveTime, PathType.Linear, PathMode.Full3D).SetEase(Ease.OutCubic).OnComplete(
            delegate ()
            {
                candyInside.MyRigidbody.isKinematic = false;
                candyInside.MyCollider.enabled = true;
                checker.Disable();
                if (OnSnapped != null)
                {
                    OnSnapped();
                }
            });

        // Leaving the area also clears all of the gum's rigidbody constraints.
        gravityArea.RemoveGumFromTheArea(newGum.MyRigidbody);

        // The bumper stays off while the machine is occupied; Wrap turns it back on.
        bumper.Disable();

        SetAnimatorsTrigger("MakeBig");
        if (OnMachineEnter != null)
        {
            OnMachineEnter();
        }
    }

    //Animator
    public void Unwrapped()
    {
        // The first turn-off is scheduled moveTime + 3 seconds ahead; with a moveTime of 1 that is
        // 4s.
        Invoke("TurnOff", moveTime + timeToTurnOff);
        state = State.working;
    }


    private void TurnOff()
    {
        SetAnimatorsTrigger("TurnOff");
        state = State.goingToSleep;

    }

    //Input
    public void TurnOn(DPRaycastHit rayhit)
    {
        switch (state)
        {
            case State.working:
                // While working, a touch pushes turn-off back: the pending call is cancelled and
                // rescheduled timeToTurnOff from now.
                CancelInvoke("TurnOff");
                Invoke("TurnOff", timeToTurnOff);
                break;
            case State.goingToSleep:
                // In goingToSleep a touch reverses the turn-off and restarts the timer. Touches in
                // the sleeping, unwrapping or wrapping states do nothing.
                SetAnimatorsTrigger("TurnOn");
                Invoke("TurnOff", timeToTurnOff);
                state = State.working;
                break;
        }
    }

    //Animator
    public void Wrap()
    {
        // Kept in a local so that the completion callback acts on this gum, whatever candyInside
        // holds by then.
        Candy candyToRemove = candyInside;
        // Unparented so that it moves in world space.
        candyToRemove.MyTransform.parent = null;
        candyToRemove.MyCollider.enabled = false;

        candyToRemove.MyTransform.DOMove(exitPoint.position, moveTime).OnComplete(
            delegate ()
            {
                candyToRemove.MyCollider.enabled = true;
                candyToRemove.EnablePhysics();
            });

        // Rejoining the gravity area also freezes the gum's Y position.
        gravityArea.AddGumToTheArea(candyToRemove.MyRigidbody);

        SetAnimatorsTrigger("MakeSmall");
        bumper.Enable();
        // The machine stays in wrapping until ExitMachine sets it back to sleeping.
        state = State.wrapping;
    }


    public override void ExitMachine()
    {
        base.ExitMachine();
        // Sleeping is the only state that accepts the next gum.
        state = State.sleeping;
        candyInside.IsInMachine = false;
        if (OnMachineExit != null)
        {
            OnMachineExit();
        }
    }

    //Animator
    private void SetAnimatorsTrigger(string trigger)
    {
        // Both animators get every trigger, which keeps them in step.
        enviornmentPart.SetTrigger(trigger);
        unwrappedPart.SetTrigger(trigger);
    }
    private void ResetAnimatorsTriggers()
    {
        string[] triggers = new string[] { "MakeSmall", "MakeBig", "TurnOn", "TurnOff" };
        foreach (string trigger in triggers)
        {
            enviornmentPart.ResetTrigger(trigger);
            unwrappedPart.ResetTrigger(trigger);
        }
    }

    protected enum State
    {
        sleeping,
        unwrapping,
        working,
        goingToSleep,
        wrapping
    }


}
