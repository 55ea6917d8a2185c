/*
 * Carries a chocolate between the conveyor side and the decorating work area. GoUp parents the
 * chocolate to the lift, tweens it onto chocolatePoint and tells the work area to slide in; when
 * that tween ends, MoveUp reparents the lift under the work area at upPoint and grows it from zero
 * scale. GoDown reverses this: it shrinks the lift, puts it back under the parent saved by
 * Initialise at downPoint, grows it again, and then has the pipe remove the chocolate. Initialise
 * must run before either trip, since it supplies the work area, the tween time and the home
 * parent.
 */
using DG.Tweening;
using UnityEngine;

public class ChocolateLift : MonoBehaviour
{
    [SerializeField]
    private ChocolatePipe pipe;
    private ChocolateWorkingArea workArea;
    [SerializeField]
    private Transform downPoint;
    [SerializeField]
    private Transform upPoint;
    [SerializeField]
    private Transform chocolatePoint;
    [SerializeField]
    private Animation bridge;
    /// <summary>
    /// Parent captured in Initialise, which GoDown restores so the lift returns to its starting
    /// place in the hierarchy.
    /// </summary>
    private Transform parent;
    private float moveTime;
    private Chocolate chocolate;

    public void Initialise(ChocolateWorkingArea _workArea, float _moveTime)
    {
        this.workArea = _workArea;
        this.moveTime = _moveTime;
        this.parent = transform.parent;
    }

    public void GoUp(Chocolate newChocolate)
    {
        this.chocolate = newChocolate;
        newChocolate.DisablePhysics();
        // As a child of the lift, the chocolate follows the lift's later scaling and reparenting.
        newChocolate.MyTransform.parent = transform;

        newChocolate.MyTransform.DOLocalMove(chocolatePoint.localPosition, moveTime, false).OnComplete(this.MoveUp);
        workArea.SlideIn(chocolate);
    }

    private void MoveUp()
    {
        // The scale drops to zero before the reparent, which hides the jump to upPoint; the lift
        // then grows back over half of moveTime.
        this.transform.localScale = Vector3.zero;
        this.transform.parent = this.workArea.transform;
        this.chocolate.MyTransform.localPosition = this.chocolatePoint.localPosition;
        this.transform.localPosition = this.upPoint.localPosition;
        this.transform.DOScale(1, this.moveTime / 2).OnComplete(this.OnMovedUp);
        ChocolateSounds.Play("ChocolateMoveUp");
    }

    private void OnMovedUp()
    {
        // Detaching here leaves the chocolate where it is, so the work area's tweens move it
        // rather than the lift.
        this.chocolate.MyTransform.parent = null;
    }

    public void GoDown(Chocolate newChocolate)
    {
        newChocolate.MyTransform.parent = this.transform;
        newChocolate.MyTransform.DOLocalMove(chocolatePoint.localPosition, .3f, false).SetEase(Ease.Linear);
        // Two halves of moveTime: shrink in place, then reparent at downPoint and grow back before
        // the pipe is told.
        this.transform.DOScale(0, moveTime / 2).OnComplete(() =>
        {
            this.transform.parent = this.parent;
            this.transform.localPosition = this.downPoint.localPosition;
            transform.DOScale(1, moveTime / 2).OnComplete(this.OnMovedDown);
        });
        ChocolateSounds.Play("ChocolateMoveDown");
    }

    private void OnMovedDown()
    {
        this.pipe.RemoveChocolate();
    }
}
