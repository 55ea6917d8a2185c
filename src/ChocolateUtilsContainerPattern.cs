/*
 * Pattern station with one picker button per pattern and a preview of the chosen one. Each frame
 * it checks the distance from the machine head to an interaction point and, on entry, trades
 * patterns with the head: an empty head takes the selected pattern and the station picks another
 * at random, while a loaded head swaps its pattern for the selected one. Starting a drag with no
 * pattern on the head shakes the roll as a hint.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ChocolateUtilsContainerPattern : ChocolateUtilsContainer
{
    [SerializeField]
    private Transform mainVisual;
    [SerializeField]
    private Transform roll;
    [SerializeField]
    private Transform[] patternVisuals;
    private ChocolateUtilPatternPicker selectedPattern;

    [SerializeField]
    private Transform interactionPoint;
    private bool enteredInteractionArea = false;
    [SerializeField]
    private float distanceToInteract = 1f;

    public override void Initialise(ChocolateMachineArm _machineArm, ChocolateMachineHead _machineHead)
    {
        base.Initialise(_machineArm, _machineHead);
        machineArm.OnDragStart += OnDragStart;
    }

    void Update()
    {
        if(isEnabled)
        {
            // Squared distances avoid a root; with distanceToInteract 1, a head 0.8 away gives
            // 0.64 and counts as inside.
            if ((machineHead.MyTransform.position - interactionPoint.position).sqrMagnitude < distanceToInteract * distanceToInteract)
            {
                // Only the move from outside to inside triggers HeadEntered; the head must leave
                // the radius before it can trigger again.
                if (!enteredInteractionArea)
                {
                    enteredInteractionArea = true;
                    HeadEntered();
                }
            }
            else
            {
                if (enteredInteractionArea)
                {
                    enteredInteractionArea = false;
                }
            }
        }
    }

    private void OnDragStart()
    {
        if ((machineHead as ChocolateMachinePatternHead).GetPattern() == ChocolatePattern.None)
        {
            ShowHint();
        }
    }

    private void ShowHint()
    {
        // A shake is not restarted while the roll is still tweening.
        if (!DOTween.IsTweening(roll))
        {
            roll.DOShakeRotation(0.7f, Vector3.right * 90, 10, 0f);
        }
    }

    public override void Enable()
    {
        base.Enable();
        SwitchToRandom();
    }

    private void SwitchToRandom()
    {
        List<ChocolateUtil> tempUtils = new List<ChocolateUtil>(utils);
        // Removing the current picker makes the random choice differ from it; on the first Enable
        // nothing is selected, so every picker is a candidate.
        tempUtils.Remove(selectedPattern);
        int index = Random.Range(0, tempUtils.Count);
        selectedPattern = tempUtils[index] as ChocolateUtilPatternPicker;
        SwitchVisual(selectedPattern.GetPattern());
        tempUtils.Clear();
        tempUtils = null;
    }

    public void SelectPattern(ChocolateUtilPatternPicker pattern)
    {
        selectedPattern = pattern;
        SwitchVisual(selectedPattern.GetPattern());
    }

    private void SwitchVisual(ChocolatePattern pattern)
    {
        // Previews and button states change at zero scale, 0.2 s later; patternVisuals is indexed
        // by enum value.
        mainVisual.DOScale(0f, 0.2f).OnComplete(() =>
        {
            foreach (ChocolateUtilPatternPicker util in utils)
            {
                ChocolatePattern utilPattern = util.GetPattern();
                if(utilPattern == pattern)
                {
                    patternVisuals[(int)utilPattern].localScale = Vector3.one;
                    util.MoveDown();
                }
                else
                {
                    patternVisuals[(int)utilPattern].localScale = Vector3.zero;
                    util.MoveUp();
                }
            }
        });
        mainVisual.DOScale(1f, 0.2f).SetDelay(0.2f);
        ChocolateSounds.Play("PatternChange");
    }
   

    protected override void Hint()
    {
        int index = Random.Range(0, utils.Length);
        (utils[index] as ChocolateUtilPatternPicker).ShowHint();
    }

    private void HeadEntered()
    {
        ChocolatePattern machinePattern = (machineHead as ChocolateMachinePatternHead).GetPattern();
        if (machinePattern == ChocolatePattern.None)
        {
            (machineHead as ChocolateMachinePatternHead).SetPattern(selectedPattern.GetPattern());
            SwitchToRandom();
        }
        else
        {
            // The station's pattern is kept before SelectPattern replaces it, so the head receives
            // it afterwards.
            ChocolatePattern pattern = selectedPattern.GetPattern();
            // utils is indexed by the head's pattern value, so pickers must be ordered by their
            // enum value.
            SelectPattern(utils[(int)machinePattern] as ChocolateUtilPatternPicker);
            (machineHead as ChocolateMachinePatternHead).SetPattern(pattern);
        }
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(interactionPoint.position, distanceToInteract);
    }
}
