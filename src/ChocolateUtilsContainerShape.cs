/*
 * Runs a conveyor of shape molds. Enable parks every mold at the waiting point, queues them in
 * random order and sends the first to the middle, where the machine can swap with it. Switch,
 * fired by the lever or by a mold that now holds no shape, sends the current mold along the end
 * path and pulls the next one from the queue. A mold that reaches the end jumps back to the
 * waiting point and rejoins the tail of the queue, so the molds cycle. isBusy blocks Switch while
 * a mold is still on its way to the middle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ChocolateUtilsContainerShape : ChocolateUtilsContainer {
    [SerializeField] private ChocolateLever lever;
    [SerializeField] private Transform waitingPoint;
    [SerializeField] private Transform waitingToMiddle;
    [SerializeField] private Transform middlePoint;
    [SerializeField] private Transform middleToEnd;
    [SerializeField] private Transform endPoint;
    [SerializeField] private float moveSpeed;

    private ChocolateUtilShape currentShape;
    private bool isBusy;
    /// <summary>
    /// Molds parked at the waiting point, in the order they will arrive.
    /// </summary>
    private Queue<ChocolateUtilShape> shapeQueue = new Queue<ChocolateUtilShape>();

    #region Unity Callbacks
    private void Awake()
    {
        lever.OnLeverPulled += Switch;
    }

    private void Destroy()
    {
        lever.OnLeverPulled -= Switch;
    }
    #endregion

    #region Implemented Methods
    protected override void Hint()
    {
        currentShape.ShowHint();
    }
    #endregion

    #region Custom Methods
    public void Switch()
    {
        // Ignored while a mold is travelling to the middle. The lever sound plays only for
        // accepted switches.
        if (isBusy)
        {
            return;
        }

        if (currentShape)
        {
            MoveBack(currentShape);
            MoveNextShape();
        }

        ChocolateSounds.Play("ShapeMoldLever");
	}

    public override void Enable()
    {
        base.Enable();
        shapeQueue.Clear();

        for (int i = 0; i < utils.Length; i++)
        {
            ChocolateUtilShape currentShape = (ChocolateUtilShape)utils[i];
            currentShape.MyTransform.position = waitingPoint.position;
        }

        List<ChocolateUtil> tempList = new List<ChocolateUtil>(utils);
        // Picks a random remaining mold on each pass, so every mold is queued exactly once in
        // random order.
        while(tempList.Count > 0)
        {
            int index = UnityEngine.Random.Range(0, tempList.Count);
            shapeQueue.Enqueue(tempList[index] as ChocolateUtilShape);
            tempList.RemoveAt(index);
        }
        MoveNextShape();
    }

    public override void Disable()
    {
        base.Disable();

        for (int i = 0; i < utils.Length; i++)
        {
            ChocolateUtilShape currentShape = (ChocolateUtilShape)utils[i];
            // Completing the tweens runs their callbacks, which can re-enqueue molds at the
            // waiting point. The queue is cleared only after this loop, so those late additions
            // are dropped too.
            currentShape.MyTransform.DOComplete();
            currentShape.Disable();
        }

        shapeQueue.Clear();
    }

    private void MoveNextShape()
    {
        // An empty queue leaves currentShape and isBusy unchanged.
        if(shapeQueue.Count <= 0)
        {
            return;
        }

        isBusy = true;
        ChocolateUtilShape shapeToMove = shapeQueue.Dequeue();
        currentShape = shapeToMove;
        MoveToTheMiddle(shapeToMove);
    }

    private void MoveToTheMiddle(ChocolateUtilShape shapeToMove)
    {
        Vector3[] path = new Vector3[]
        {
            waitingToMiddle.localPosition, middlePoint.localPosition
        };
        // DOLocalPath's second argument is a duration, so moveSpeed is in seconds. The path curves
        // through waitingToMiddle to middlePoint in local space and releases isBusy on arrival.
        shapeToMove.MyTransform.DOLocalPath(path, moveSpeed, PathType.CatmullRom, PathMode.Ignore).OnComplete(() => { isBusy = false; });
    }

    private void MoveBack(ChocolateUtilShape shapeToMove)
    {
        MoveToEndPoint(shapeToMove);
    }

    private void MoveToEndPoint(ChocolateUtilShape shapeToMove)
    {
        Vector3[] path = new Vector3[]
        {
            middleToEnd.localPosition, endPoint.localPosition
        };

        // The trip to the end is not tracked by isBusy, so the next mold can arrive while this one
        // is leaving.
        shapeToMove.MyTransform.DOLocalPath(path, moveSpeed, PathType.CatmullRom, PathMode.Ignore).OnComplete(() => 
        {
            MoveToStartPoint(shapeToMove);
        });
    }

    private void MoveToStartPoint(ChocolateUtilShape shapeToMove)
    {
        shapeToMove.MyTransform.position = waitingPoint.position;
        shapeQueue.Enqueue(shapeToMove);
    }
    #endregion
}
