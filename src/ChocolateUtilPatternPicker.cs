/*
 * Push button for one pattern at the pattern station. A touch asks the container to select this
 * button's pattern; the container then presses this button down with MoveDown and raises the
 * others with MoveUp. ShowHint plays a quick press and release, only while the button is up.
 */
using UnityEngine;
using DG.Tweening;
using ZenvoRix;

[RequireComponent(typeof(DPRaycastReceiver), typeof(SphereCollider))]
public class ChocolateUtilPatternPicker : ChocolateUtil
{
    [SerializeField]
    private ChocolatePattern pattern;
    [SerializeField]
    private Transform buttonToMove;
    private Material material;
    private ChocolateMachinePatternHead patternHead;
    private Vector3 startPosition;
    private bool isDown;
    [SerializeField]
    private float moveTime = 0.3f;
    [SerializeField]
    private float yMovement = 0.5f;

    void Awake()
    {
        GetComponent<DPRaycastReceiver>().OnTouch += OnTouch;
        startPosition = buttonToMove.localPosition;
        // Renderer.material returns this renderer's own material instance, so the blend tween
        // changes only this button.
        material = GetComponentInChildren<Renderer>().material;
    }

    void OnDestroy()
    {
        GetComponent<DPRaycastReceiver>().OnTouch -= OnTouch;
    }

    private void OnTouch(DPRaycastHit rayHit)
    {
        (container as ChocolateUtilsContainerPattern).SelectPattern(this);
        ChocolateSounds.Play("PatternSwitchButton");
    }

    public void MoveDown()
    {
        buttonToMove.DOKill();
        // Offsets are taken from the position stored in Awake, so repeated presses never drift.
        buttonToMove.DOLocalMove(startPosition - (buttonToMove.up * yMovement), moveTime);
        material.DOFloat(1, "_BlendValue", moveTime);
        container.Interacted();
        isDown = true;
    }

    public void MoveUp()
    {
        buttonToMove.DOKill();
        // Release is faster than press: 0.6 × 0.3 = 0.18 s with the default time.
        buttonToMove.DOLocalMove(startPosition, moveTime * 0.6f);
        material.DOFloat(0, "_BlendValue", moveTime);
        isDown = false;
    }

    public void ShowHint()
    {
        if(!isDown)
        {
            buttonToMove.DOKill();
            buttonToMove.DOLocalMove(startPosition - (buttonToMove.up * yMovement), moveTime).SetEase(Ease.InCubic).OnComplete(() =>
            {
                buttonToMove.DOLocalMove(startPosition, moveTime).SetEase(Ease.InCubic);
            });
        }
    }

    public ChocolatePattern GetPattern()
    {
        return pattern;
    }
}
