/*
 * Drives the chocolate stamp selector: a draggable gear picks the active stamp pattern, and the
 * ring around it shows that pattern's texture. Dragging rotates the ring at twice the gear angle
 * plus 50 degrees. Crossing either threshold switches to the previous or next stamp, stops the
 * drag and eases back to zero. SetStamp sets a pattern directly or moves to the next one, tweens
 * the gear to that pattern's angle, and shrinks and regrows the ring while swapping its texture.
 * The integer value of the stamp enum indexes the stamps array.
 */
using UnityEngine;
using ZenvoRix;
using DG.Tweening;

public class ChocolateUtilsContainerStamp : ChocolateUtilsContainer {

    [SerializeField]
    private ChocolateUtilStamp stampPicker;
    [SerializeField]
    private ChocolateStampHolder[] stamps;
    [SerializeField]
    private ChocolateDragRotate gear;
    [SerializeField]
    private Animation gearHint;
    [SerializeField]
    private new Renderer renderer;
    [SerializeField]
    private Transform stampRing;

    private ChocolateStamp currentStamp;
    [SerializeField]
    private float minusAngle = -10;
    [SerializeField]
    private float plusAngle = 170;
    private float currentAngle;
    private float angleBetweenStamps;
    private float halfAngleBetweenStamps;

    void Awake(){
        // Example: with four stamps, the stamps sit 90 degrees apart.
        angleBetweenStamps = 360.0f / stamps.Length;
        halfAngleBetweenStamps = angleBetweenStamps/2;
        // These subscriptions are removed again in OnDestroy.
        gear.OnDragStart += OnDragStart;
        gear.OnDragging += OnDragging;
        gear.OnDragEnd += OnDragEnd;
    }

    void OnDestroy(){
        gear.OnDragStart -= OnDragStart;
        gear.OnDragging -= OnDragging;
        gear.OnDragEnd -= OnDragEnd;
    }

    public ChocolateStamp SetStamp(ChocolateStamp newStamp){
        // Passing None moves to the stamp after the current one instead of clearing the selection.
        if (newStamp != ChocolateStamp.None){
            currentStamp = newStamp;
        }else{
            SetNextStamp();
        }
        stampPicker.SetStamp(currentStamp);

        // The tween's target is gear.transform, so the DOKill on that transform in OnDragStart
        // cancels this rotation.
        DOTween.To(() => currentAngle, x => currentAngle = x, (int)currentStamp * angleBetweenStamps, 0.3f).SetTarget(gear.transform).OnUpdate(delegate() {
            gear.transform.rotation = Quaternion.Euler(Vector3.right * currentAngle);
        });

        // Killing the ring's tweens first stops an earlier shrink from swapping the texture out of
        // order when SetStamp is called again quickly.
        stampRing.DOKill();
        stampRing.DOScale(0, 0.1f).OnComplete(delegate {
            ChangeTexture();
            stampRing.DOScale(1, 0.15f);
        });

        return currentStamp;
    }



    /// <summary>
    /// Wraps from the last index back to 0. SetPreviousStamp wraps from below 0 to the last index.
    /// </summary>
    private void SetNextStamp(){
        int index = (int)currentStamp;
        index++;
        if (index >= stamps.Length){
            index = 0;
        }
        currentStamp = (ChocolateStamp)index;
    }

    private void SetPreviousStamp(){
        int index = (int)currentStamp;
        index--;
        if (index < 0){
            index = stamps.Length-1;
        }
        currentStamp = (ChocolateStamp)index;
    }

    public ChocolateStamp GetStamp(){
        return currentStamp;
    }

    /// <summary>
    /// Resets the ring to full size and cancels any gear tween, so the drag always starts from
    /// angle 0.
    /// </summary>
    void OnDragStart(){
        stampRing.DOKill();
        stampRing.localScale = Vector3.one;
        gear.transform.DOKill();
        currentAngle = 0;
        ChocolateSounds.Play("TurningStampPattern");
    }

    void OnDragging(float angle){
        Interacted();
        currentAngle += angle;
        // The remainder keeps the accumulated angle between -360 and 360.
        currentAngle %= 360;

        stampRing.localRotation = Quaternion.Euler(Vector3.right * ((currentAngle*2)+50) );

        // Example with the defaults minusAngle -10 and plusAngle 170: the ring angle is
        // currentAngle*2+50, so dragging below -30 selects the previous stamp and dragging above
        // 60 selects the next one.
        if ( (currentAngle*2)+50 < minusAngle ){
            gear.StopDragging();
            SetPreviousStamp();
            ChangeTexture();
            stampPicker.SetStamp(currentStamp);
            OnDragEnd();
        }else if ( (currentAngle*2)+50 > plusAngle  ){
            gear.StopDragging();
            SetNextStamp();
            ChangeTexture();
            stampPicker.SetStamp(currentStamp);
            OnDragEnd();
        }
    }

    void OnDragEnd(){
        ChocolateSounds.Stop("TurningStampPattern");
        // Eases both the ring and the gear back to their resting angle over 0.2 seconds.
        DOTween.To(() => currentAngle, x => currentAngle = x, 0, 0.2f).SetTarget(gear.transform).OnUpdate(delegate() {
            stampRing.localRotation = Quaternion.Euler(Vector3.right * ((currentAngle*2)+50) );
            gear.transform.localRotation = Quaternion.Euler(Vector3.right * (currentAngle));
        });
    }

    void ChangeTexture(){
        renderer.material.SetTexture("_MainTex", stamps[(int)currentStamp].GetVisual());
    }

    protected override void Hint(){
        // The integer Range returns 0 to 99, so the hint plays for 49 of those 100 values.
        if (Random.Range(0, 100) > 50){
            gearHint.Play("GearHint");
        }
    }

    protected override void CancelHint(){
        gearHint.Stop();
    }
}
