/*
 * Carries finished chocolates away. Each PutInside tweens a chocolate to inPoint and then to
 * outPoint, where it is parented to the conveyor. At the same time, the conveyor steps to the next
 * of its preset points, in array order. When the last point is used, the conveyor slides to
 * finalPoint and the result screen loads.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class FinishedConveyor : MonoBehaviour
{
    [SerializeField] private Transform conveyor;
    [SerializeField] private float singleMoveDuration = 0.5f;
    [SerializeField] private Transform inPoint;
    [SerializeField] private Transform outPoint;
    Queue<Transform> freePoints = new Queue<Transform>();
    [SerializeField] private Transform[] points;
    [SerializeField] private Transform finalPoint;
    List<Chocolate> chocolates = new List<Chocolate>();

    private void Awake()
    {
        // The queue fixes the order of stops, so the conveyor takes exactly points.Length
        // chocolates before it ends.
        for (int i = 0; i < points.Length; i++)
        {
            freePoints.Enqueue(points[i]);
        }
    }

    public void PutInside(Chocolate newChocolate)
    {
        chocolates.Add(newChocolate);
        newChocolate.DisablePhysics();
        newChocolate.MyCollider.enabled = false;
        newChocolate.MyTransform.DOMove(inPoint.position, singleMoveDuration)
        .OnComplete(() =>
        {
            SpitOut(newChocolate);
        });
        MoveConveyor();
    }

    void SpitOut(Chocolate newChocolate)
    {
        newChocolate.MyTransform.DOMove(outPoint.position, singleMoveDuration)
        .OnComplete(() =>
        {
            newChocolate.MyTransform.parent = conveyor;
        });
    }

    void MoveConveyor()
    {
        // Each call uses one queued point, so at least one must remain.
        conveyor.DOMove(freePoints.Dequeue().position, singleMoveDuration)
        .OnComplete(MoveConveyorToTheEnd);
    }

    void MoveConveyorToTheEnd()
    {
        if (freePoints.Count == 0)
        {
            // The move waits 2 × singleMoveDuration and then takes just as long; with the default
            // 0.5 s, that is a 1 s delay and 1 s of travel.
            conveyor.DOMove(finalPoint.position, 2 * singleMoveDuration).SetDelay(2 * singleMoveDuration)
            .OnComplete(() =>
            {
                SceneLoader.LoadScene(SceneType.resultscreen);
            });
        }
    }
}
