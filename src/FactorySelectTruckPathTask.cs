/*
 * Holds the truck at a work stop while the boxes shrink away one after another over workTime in
 * total, then sends the truck on and later grows the boxes back in reverse order. Only the latest
 * truck is kept, and TaskCompleted reports to that one.
 */
using UnityEngine;
using DG.Tweening;

public class FactorySelectTruckPathTask : FactorySelectTruckPath
{
    [SerializeField] private float workTime;
    [SerializeField] private Transform[] boxes;

    private FactorySelectTruck lastTruck;

    public override void Go(FactorySelectTruck truck, float speed)
    {
        lastTruck = truck;
        Sequence boxSequence = DOTween.Sequence();
        for (int i = 0; i < boxes.Length; i++)
        {
            // Each box gets an equal share: workTime 3 with 3 boxes means 1 s per shrink; with no
            // boxes the loop never runs, so nothing is divided by zero.
            boxSequence.Append(boxes[i].DOScale(0, workTime / boxes.Length));
        }
        boxSequence.OnComplete(TaskCompleted);
        boxSequence.Play();
    }

    void TaskCompleted()
    {
        lastTruck.PathCompleted(this);
        // Boxes start regrowing workTime*3 seconds after the truck is sent on, e.g. 9 s for
        // workTime 3.
        Invoke("GetBoxesBack", workTime * 3);
    }

    void GetBoxesBack()
    {
        Sequence boxSequence = DOTween.Sequence();
        for (int i = boxes.Length - 1; i >= 0; i--)
        {
            boxSequence.Append(boxes[i].DOScale(1, workTime / boxes.Length).SetDelay(workTime / boxes.Length));
        }
        boxSequence.Play();
    }

}
