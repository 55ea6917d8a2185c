/*
 * Runs the sprinkle barrel. Dragging the wheel turns the visual container about its X axis. A turn
 * of 190 degrees either way advances to the next sprinkle dispenser, while a shorter turn snaps
 * back and keeps the current one. The door closes when dragging starts and reopens once the wheel
 * settles. currentWheelRotation holds the turn in degrees, isRotatingBack marks a snap or spin in
 * progress, and selectCounter indexes utils for the active dispenser.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class ChocolateUtilsContainerSprinkles : ChocolateUtilsContainer
{
    private ChocolateUtilSprinkle selectedSprinkle;

    [SerializeField] private ChocolateDragRotate dragWheel;
    [SerializeField] private Transform visualContainer;
    [SerializeField] private Animation door;
    [SerializeField] private Animation wheel;
    [SerializeField] private Animation container;

    private bool isDoorClosed = true;
    private bool isRotatingBack;
    private float currentWheelRotation;
    private float dragSoundCounter;
    private float dragSoundLimit = 60;
    /// <summary>
    /// Starts at a random index, which the first EnableNextSprinkles call advances before use.
    /// </summary>
    private int selectCounter;

    #region Unity Callbacks
    private void Awake()
    {
        dragWheel.OnDragStart += OnStartDragWheel;
        dragWheel.OnDragging += OnDrag;
        dragWheel.OnDragEnd += OnStopDragWheel;
        selectCounter = UnityEngine.Random.Range(0, utils.Length);
    }

    private void OnDestroy()
    {
        dragWheel.OnDragStart -= OnStartDragWheel;
        dragWheel.OnDragging -= OnDrag;
        dragWheel.OnDragEnd -= OnStopDragWheel;
    }
    #endregion

    #region Implemented Methods
    public override void Enable()
    {
        base.Enable();

        foreach (var item in utils)
        {
            ChocolateUtilSprinkle sprinkle = (ChocolateUtilSprinkle)item;

            sprinkle.Disable();
        }

        EnableNextSprinkles();
        OpenDoor();
    }

    public override void Disable()
    {
        base.Disable();
        // Closes the door and spins the wheel home without reopening the door.
        CloseDoor();
        RotateForward();
    }
    #endregion

    #region Custom Methods
    private void OnStartDragWheel()
    {
        // A turn past 190 degrees means a forward spin is already under way, so any new drag is
        // cancelled at once.
        if(Mathf.Abs(currentWheelRotation) > 190)
        {
            dragWheel.StopDragging();
            return;
        }

        // Every dispenser is disabled while the wheel moves, which stops its particles and suck
        // loop.
        foreach (var item in utils)
        {
            ChocolateUtilSprinkle sprinkle = (ChocolateUtilSprinkle)item;

            sprinkle.Disable();
        }

        ChocolateSounds.Play("SprinkleWheel");
        CloseDoor();
    }

    private void OnStopDragWheel()
    {
        // A drag that reached 190 degrees already started the spin in OnDrag, which set
        // isRotatingBack, so its drag end is ignored here.
        if(isRotatingBack)
        {
            return;
        }

        if(Mathf.Abs(currentWheelRotation) > 190)
        {
            EnableNextSprinkles();
            RotateForward(true);
            return;
        }

        EnablePreviousSprinkles();
        RotateBack();
    }

    private void OnDrag(float angle)
    {
        currentWheelRotation += angle;
        // Example: with dragSoundLimit 60, drags of 25, 25 and 15 degrees sum to 65 and play one
        // wheel click, then the counter restarts.
        dragSoundCounter += Mathf.Abs(angle);
        visualContainer.localRotation = Quaternion.Euler(new Vector3(currentWheelRotation, 0, 0));

        // Reaching 190 degrees either way completes the turn: dragging stops, the wheel spins on
        // and the next dispenser is enabled.
        if (Mathf.Abs(currentWheelRotation) >= 190)
        {
            dragWheel.StopDragging();
            RotateForward(true);
            EnableNextSprinkles();
        }

        if(dragSoundCounter > dragSoundLimit)
        {
            dragSoundCounter = 0;
            ChocolateSounds.Play("SprinkleWheel");
        }

        Interacted();
    }

    private void RotateForward(bool openDoor = false)
    {
        // The wheel finishes in the direction it was turned: -200 tweens to -360, and 200 tweens
        // to 360. Both equal zero as an orientation, so resetting to 0 at the end causes no
        // visible jump. The drag handle eases back to zero over 0.5 s.
        float tempRotation = currentWheelRotation < 0 ? -360 : 360;
        isRotatingBack = true;
        dragWheel.transform.DOLocalRotate(Vector3.zero, 0.5f);

        DOTween.To(() => currentWheelRotation, x => currentWheelRotation = x, tempRotation, 0.3f).OnUpdate(()=> 
        {
            visualContainer.localRotation = Quaternion.Euler(Vector3.right * currentWheelRotation);
        }).OnComplete(() => 
        {
            currentWheelRotation = 0;
            isRotatingBack = false;

            if (openDoor)
            {
                OpenDoor();
            }
        });
    }

    private void RotateBack()
    {
        isRotatingBack = true;

        // Snaps a partial turn back to zero and always reopens the door afterwards.
        DOTween.To(() => currentWheelRotation, x => currentWheelRotation = x, 0, 0.3f).OnUpdate(() =>
        {
            visualContainer.localRotation = Quaternion.Euler(Vector3.right * currentWheelRotation);
        }).OnComplete(() =>
        {
            currentWheelRotation = 0;
            isRotatingBack = false;
            OpenDoor();
        });
    }

    private void EnableNextSprinkles()
    {
        // Wraps around. For example, with three dispensers, index 2 advances to 0.
        if(++selectCounter >= utils.Length)
        {
            selectCounter = 0;
        }

        for (int i = 0; i < utils.Length; i++)
        {
            if(i == selectCounter)
            {
                utils[i].Enable();
            }
            else
            {
                (utils[i] as ChocolateUtilSprinkle).HideVisual();
            }
        }
    }

    private void EnablePreviousSprinkles()
    {
        // Re-enables the already selected dispenser after a turn that fell short.
        utils[selectCounter].Enable();
    }

    private void CloseDoor()
    {
        // The flag stops the door animation from replaying when the door is already closed.
        if(!isDoorClosed)
        {
            door.CrossFade("SprinkleDoorClose");
            isDoorClosed = true;
        }
    }

    private void OpenDoor()
    {
        if(isDoorClosed)
        {
            door.Play("SprinkleDoor");
            isDoorClosed = false;
            ChocolateSounds.Play("BarrelLid");
        }
    }

    protected override void Hint()
    {
        // Hints only while the door is closed.
        if (isDoorClosed)
        {
            container.CrossFade("ContainerHint");
            wheel.Play("WheelRotateHint");
        }
    }
    #endregion
}
