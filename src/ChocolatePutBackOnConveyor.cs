/*
 * Runs an arm that picks a chocolate up and sets it back on a conveyor. PutChocoalteBack slides
 * the arm to onPoint, and ReachChocolate then moves the head just under the chocolate.
 * OnReachedChocolate parents the chocolate to chocolatePoint and carries it to conveyorPosition.
 * TryPutOnConveyor waits frame by frame until the conveyor checker is not busy, releases the
 * chocolate with physics on and sends the arm to offPoint, where MoveFinished frees the slot for
 * the next chocolate.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

[SelectionBase]
public class ChocolatePutBackOnConveyor : MonoBehaviour
{
    [SerializeField]
    private float workTime = 1f;
    [SerializeField]
    private Transform onPoint;
    [SerializeField]
    private Transform offPoint;
    [SerializeField]
    private Transform head;
    [SerializeField]
    private Transform chocolatePoint;
    [SerializeField]
    private Transform conveyorPosition;
    [SerializeField]
    private ChocolateConveyorChecker conveyorChecker;
    private Vector3 startPosition;
    private Chocolate chocolate;

    private void Awake()
    {
        // The head's resting local position, restored when the arm withdraws after a drop.
        startPosition = head.localPosition;
    }

    public void PutChocoalteBack(Chocolate newChocolate)
    {
        // A call made while a chocolate is held is ignored; the slot stays taken until
        // MoveFinished runs at offPoint.
        if (chocolate == null)
        {
            chocolate = newChocolate;

            transform.DOMove(onPoint.position, 0.2f).OnComplete(ReachChocolate);
        }
    }

    private void ReachChocolate()
    {
        // The target sits 0.5 units below the chocolate, so the head meets it from underneath.
        head.DOMove(chocolate.MyTransform.position - new Vector3(0, 0.5F, 0), workTime).OnComplete(OnReachedChocolate);
        transform.Rotate(Quaternion.LookRotation(chocolate.MyTransform.position, -transform.position).eulerAngles, workTime);
    }

    private void OnReachedChocolate()
    {
        chocolate.MyTransform.parent = chocolatePoint;
        chocolate.MyTransform.DOLocalMove(Vector3.zero, 0.1f);

        head.DOMove(conveyorPosition.position, workTime).OnComplete(OnReachedConveyor);

        transform.Rotate(Quaternion.LookRotation(conveyorPosition.position, -transform.position).eulerAngles, workTime);
    }

    private void OnReachedConveyor()
    {
        StartCoroutine(TryPutOnConveyor());
    }

    private IEnumerator TryPutOnConveyor()
    {
        // Checks once per frame, and the chocolate stays held for as long as the conveyor reports
        // busy.
        while (conveyorChecker.IsBusy())
        {
            yield return null;
        }

        // Place on conveyor
        chocolate.MyTransform.parent = null;
        chocolate.EnablePhysics();

        transform.DOMove(offPoint.position, 0.2f).OnComplete(MoveFinished);
        head.DOLocalMove(startPosition, 0.2f);

        yield return null;
    }

    private void MoveFinished()
    {
        chocolate = null;
    }
}
