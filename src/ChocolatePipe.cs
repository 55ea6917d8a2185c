/*
 * Moves one chocolate at a time from the input conveyor through a pipe to a lift, and later onto
 * an output conveyor. While the button is held down, its per-frame OnTouched lets this class grab
 * the closest chocolate and snap it to snapPoint. The chocolate then plays the pipe animation with
 * timed knock sounds and goes to the lift. The public RemoveChocolate moves it past two exit
 * points and waits for the output conveyor to be empty. It then drops the chocolate there and
 * marks it customized. currentChocolate is the single slot that gates new pickups.
 */
using DG.Tweening;
using UnityEngine;

public class ChocolatePipe : MonoBehaviour
{
    [SerializeField] private ChocolateButton button;
    [SerializeField] private ChocolateLift lift;
    [Header("Way in")]
    [SerializeField] private Transform snapPoint;
    [SerializeField] private Animation animation;
    [SerializeField] private ChocolateConveyorChecker conveyorChecker;
    [SerializeField] private float[] knockSounds;
    [Header("Way out")]
    [SerializeField] private Transform pipeOutFirstPoint;
    [Header("Way out")]
    [SerializeField] private Transform pipeOutSecondPoint;
    [SerializeField] private Transform conveyorOutPoint;
    [SerializeField] private ChocolateConveyorChecker conveyorCheckerOut;
    [SerializeField] private Renderer wind;
    [SerializeField] private ChocolateButton blinking;
    bool windEnabled = false;
    bool isBlinking;
    private Chocolate currentChocolate;
    [Header("Others")]
    [SerializeField] private float singleMoveTime = 0.5f;
    [SerializeField] private float windSpeed = 0.1f;

    private void Awake()
    {
        button.OnTouched += OnTouched;
        button.OnEnabled += OnButtonEnabled;
        button.OnDisabled += OnButtonDisabled;
    }

    private void OnDestroy()
    {
        button.OnTouched -= OnTouched;
        button.OnEnabled -= OnButtonEnabled;
        button.OnDisabled -= OnButtonDisabled;
    }

    private void OnTouched()
    {
        if (conveyorChecker.IsBusy() && currentChocolate == null)
        {
            currentChocolate = conveyorChecker.GetClosestChocolate(snapPoint.position);
            // A chocolate that is already being tweened is left alone, and the slot is cleared
            // again so the next frame's OnTouched can retry.
            if (!DOTween.IsTweening(currentChocolate.MyTransform))
            {
                // Parenting to snapPoint makes the local move and rotate to zero land it exactly
                // on the snap point. Removing it from all checkers and controllers keeps anything
                // else from moving or picking it.
                currentChocolate.MyTransform.parent = snapPoint;
                currentChocolate.MyTransform.DOKill();
                currentChocolate.DisablePhysics();
                currentChocolate.MyTransform.DOScale(0.9f, 0.3f);
                currentChocolate.MyTransform.DOLocalMove(Vector3.zero, singleMoveTime)
                .OnComplete(MoveThroughPipe);
                currentChocolate.MyTransform.DOLocalRotate(Vector3.zero, singleMoveTime);
                ChocolateConveyorChecker.RemoveFromCheckers(currentChocolate);
                Conveyor.RemoveFromControllers(currentChocolate.GetComponent<CandyConveyorController>());
                ChocolateSounds.Play("ChocolateSuck");
                if (!windEnabled)
                {
                    EnableWind();
                }
                // With the slot now filled, this flag makes Update call StopBlinking on the
                // blinking button on the next frame.
                isBlinking = true;
                button.StartBlinking();
            }
            else
            {
                currentChocolate = null;
            }
        }
    }

    private void OnButtonEnabled()
    {
        ChocolateSounds.Play("PipeButton");
        // A press turns on the wind only after the button has swapped its texture in a bright
        // blink phase, and only while the pipe is empty. MoveUp's OnDisabled turns it off again.
        if (button.ReplacedTexture() && !windEnabled && currentChocolate == null)
        {
            EnableWind();
        }
    }

    private void OnButtonDisabled()
    {
        DisableWind();
    }

    private void EnableWind()
    {
        wind.material.DOFloat(1, "_Alpha", 0.3f);
        ChocolateSounds.Play("PipeSuck");
        windEnabled = true;
    }

    private void DisableWind()
    {
        wind.material.DOFloat(0, "_Alpha", 0.3f);
        ChocolateSounds.Stop("PipeSuck");
        windEnabled = false;
    }

    private void UpdateWind()
    {
        wind.material.mainTextureOffset += Vector2.down * Time.deltaTime * windSpeed;
    }

    void MoveThroughPipe()
    {
        // MoveOutside is timed to the length of the "path" clip, so it runs when the animation
        // ends. Each knockSounds entry is the delay in seconds for one knock.
        Invoke("MoveOutside", animation["path"].length);
        animation.Play("path");
        foreach (float knockTime in knockSounds)
        {
            Invoke("PlayKnockSound", knockTime);
        }
    }

    void MoveOutside()
    {
        animation.Play("pathfrist");
        MoveToLift();
        currentChocolate.DisablePhysics();
    }

    void MoveToLift()
    {
        lift.GoUp(currentChocolate);
    }

    public void RemoveChocolate()
    {
        currentChocolate.MyTransform.DOMove(pipeOutFirstPoint.position, singleMoveTime).SetEase(Ease.Linear)
        .OnComplete(MoveOutsideFirstPoint);
    }

    void MoveOutsideFirstPoint()
    {
        currentChocolate.MyTransform.DOMove(pipeOutSecondPoint.position, singleMoveTime).SetEase(Ease.Linear)
        .OnComplete(() =>
        {
            StartCoroutine(TryToMoveToConveyor());
        });
    }

    System.Collections.IEnumerator TryToMoveToConveyor()
    {
        // Polls once per frame until the output trigger holds no chocolates, so the released
        // chocolate does not land on another.
        while (conveyorCheckerOut.IsBusy())
        {
            yield return null;
        }
        currentChocolate.MyTransform.DOMove(conveyorOutPoint.position, singleMoveTime).SetEase(Ease.Linear)
        .OnComplete(FreeChocolate);
        yield return null;
    }

    void FreeChocolate()
    {
        ChocolateSounds.Play("ChocolateOut");
        currentChocolate.SetCustomized();
        currentChocolate.MyTransform.parent = null;
        currentChocolate.EnablePhysics();
        // Clearing the slot last reopens pickups in OnTouched and lets Update resume blinking.
        currentChocolate = null;
    }

    private void Update()
    {
        // The blinking button blinks only while a chocolate waits on the input conveyor and the
        // slot is free. isBlinking keeps the calls to state changes.
        if (!conveyorChecker.IsBusy() || currentChocolate)
        {
            if (isBlinking)
            {
                isBlinking = false;
                blinking.StopBlinking();
            }
        }
        else if (!isBlinking)
        {
            isBlinking = true;
            blinking.StartBlinking();
        }
        if (windEnabled)
        {
            UpdateWind();
        }
    }

    void PlayKnockSound()
    {
        ChocolateSounds.Play("ChocolateKnock");
    }
}
