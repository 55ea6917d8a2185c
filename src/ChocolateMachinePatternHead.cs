/*
 * Machine head that stamps a selected pattern onto the chocolate. Each pattern texture is turned
 * into a pixel buffer once in Awake, and SetPattern swaps the visible model and copies the
 * matching buffer. When the base class raises its perform-action event, the head pushes forward,
 * rocks up and down while its visual rolls, then hands the stored pixels to the customization
 * holder and moves back.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ChocolateMachinePatternHead : ChocolateMachineHead
{
    [SerializeField]
    private Transform mainVisual;
    [SerializeField]
    private Transform[] patternModels;
    [SerializeField]
    private Texture2D[] patternTextures;
    /// <summary>
    /// Built in the order of patternTextures; entry i is read with model index i, so textures,
    /// models and enum values must line up.
    /// </summary>
    private List<ChocolateDrawable> patterns;
    private ChocolatePattern selectedPattern;

    /// <summary>
    /// Updated when the scale-down in SetPattern finishes, 0.2 s after the call, not at the call
    /// itself.
    /// </summary>
    private byte[] pixels;
    private int width;
    private int height;
    [SerializeField]
    private float movingUpDownDistance = 3f;

    void Awake()
    {
        OnPerformAction += PerformAction;
        SetUpPatterns();
        SetPattern(ChocolatePattern.None);
    }

    void OnDestroy()
    {
        OnPerformAction -= PerformAction;
        patterns.Clear();
        patterns = null;
    }

    public override void Disable()
    {
        base.Disable();
        if(ChocolateSounds.IsSoundPlaying("PatternRoll"))
        {
            ChocolateSounds.Stop("PatternRoll", -1f);
        }
    }

    private void SetUpPatterns()
    {
        patterns = new List<ChocolateDrawable>();
        for (int i = 0; i < patternTextures.Length; i++)
        {
            patterns.Add(new ChocolateDrawable(patternTextures[i].GetRawTextureData(), patternTextures[i].width, patternTextures[i].height));
        }
    }

    protected void PerformAction(Vector3 position, Vector2 textCoord)
    {
        // All later targets are measured from the start position captured here, so the rocking
        // moves do not drift from one another.
        Vector3 headRelativeDistance = MyTransform.forward * movingUpDownDistance;
        Vector3 headStartPosition = head.position;
        
        // Forward takes workTime/6 and the four rocking moves workTime/10 each, so with workTime 3
        // the press lasts 0.5 + 4 × 0.3 = 1.7 s before the pattern is applied.
        Sequence seq = DOTween.Sequence();

        Tween tempTween = head.DOMove(headStartPosition + headRelativeDistance, workTime / 6f);
        tempTween.OnComplete(() =>
        {
            OnCompleteMove(headStartPosition + headRelativeDistance);
        });
        seq.Append(tempTween);

        tempTween = head.DOMove(headStartPosition + headRelativeDistance + (MyTransform.up * 0.5f), workTime / 10f);
        // RotateHead runs on every tween update, so the tilt depends on the number of frames, not
        // on tween progress.
        tempTween.OnUpdate(() =>
        {
            RotateHead(true);
        });
        tempTween.OnComplete(() =>
        {
            OnCompleteMove(headStartPosition + headRelativeDistance + MyTransform.up);
        });
        seq.Append(tempTween);

        tempTween = head.DOMove(headStartPosition + headRelativeDistance - (MyTransform.up * 0.5f), workTime / 10f);
        tempTween.OnUpdate(() =>
        {
            RotateHead(false);
        });
        tempTween.OnComplete(() =>
        {
            OnCompleteMove(headStartPosition + headRelativeDistance - MyTransform.up);
        });
        seq.Append(tempTween);

        tempTween = head.DOMove(headStartPosition + headRelativeDistance + (MyTransform.up * 0.5f), workTime / 10f);
        tempTween.OnUpdate(() =>
        {
            RotateHead(true);
        });
        tempTween.OnComplete(() =>
        {
            OnCompleteMove(headStartPosition + headRelativeDistance + MyTransform.up);
        });
        seq.Append(tempTween);

        tempTween = head.DOMove(headStartPosition + headRelativeDistance, workTime / 10f); 
        tempTween.OnUpdate(() =>
        {
            RotateHead(false);
        });
        tempTween.OnComplete(() =>
        {
            OnCompleteMove(headStartPosition + headRelativeDistance);
        });
        seq.Append(tempTween);

        // The pattern is added and the head sent back only after every move has finished.
        seq.OnComplete(() =>
        {
            PutAPattern(textCoord);
        });

        {
            Sequence rollSequence = DOTween.Sequence();
            // Delayed by the forward move so the four quarter turns line up with the four rocking
            // moves.
            rollSequence.SetDelay(workTime / 6f);
            // Each target is computed now from the starting rotation, so the turns reach +90,
            // +180, +270 and +360 degrees instead of stacking on each other.
            rollSequence.Append(mainVisual.DOLocalRotate(mainVisual.localRotation.eulerAngles + Vector3.right * 90f, workTime / 10f));
            rollSequence.Append(mainVisual.DOLocalRotate(mainVisual.localRotation.eulerAngles + Vector3.right * 180f, workTime / 10f));
            rollSequence.Append(mainVisual.DOLocalRotate(mainVisual.localRotation.eulerAngles + Vector3.right * 270f, workTime / 10f));
            rollSequence.Append(mainVisual.DOLocalRotate(mainVisual.localRotation.eulerAngles + Vector3.right * 360f, workTime / 10f));
            seq.Play();
            rollSequence.Play();
        }

        ChocolateSounds.Play("PatternRoll");
    }

    private void OnCompleteMove(Vector3 position)
    {
        machineArm.PutSplash(position);
    }

    private void RotateHead(bool forward)
    {
        // Ten degrees per call, negative for forward and positive for back.
        float rotation = forward ? -10f : 10f;
        mainVisual.transform.localRotation *= Quaternion.Euler(Vector3.right * rotation);
    }

    private void PutAPattern(Vector2 position)
    {
        chocolateCustomizationHolder.AddPattern(pixels, width, height);
        MoveBack();
    }

    public ChocolatePattern GetPattern()
    {
        return selectedPattern;
    }

    public void SetPattern(ChocolatePattern newPattern)
    {
        selectedPattern = newPattern;

        // The model swap happens at zero scale, hiding the change.
        mainVisual.DOScale(0f, 0.2f).OnComplete(() => 
        {
            for (int i = 0; i < patternModels.Length; i++)
            {
                if (i == (int)newPattern)
                {
                    patternModels[i].localScale = Vector3.one;
                    // None leaves the previous pixel buffer in place.
                    if (newPattern != ChocolatePattern.None)
                    {
                        pixels = patterns[i].pixels;
                        width = patterns[i].width;
                        height = patterns[i].height;
                    }
                }
                else
                {
                    patternModels[i].localScale = Vector3.zero;
                }
            }
        });

        // For None the visual stays at zero scale and the head is not ready to act; isReady
        // changes at once, before the buffer does.
        if (newPattern != ChocolatePattern.None)
        {
            mainVisual.DOScale(1f, 0.2f).SetDelay(0.2f);
            isReady = true;
        }
        else
        {
            isReady = false;
        }
    }
}
