/*
 * Drives the truck along a smooth curve through scene points at a set speed, then hands it back to
 * choose the next piece. Awake freezes the points' world positions and summed straight-line
 * length, so later moves of the points don't change the route, though the editor lines still
 * follow them.
 */
using UnityEngine;
using DG.Tweening;

public class FactorySelectTruckPathMove : FactorySelectTruckPath
{


    [SerializeField] private Transform[] points = new Transform[0];
    private Vector3[] path;

    private float distance;

    [SerializeField] private Color gizmosColor = Color.blue;

    void Awake()
    {
        path = new Vector3[points.Length];
        distance = 0;
        for (int i = 0; i < points.Length; i++)
        {
            path[i] = points[i].position;
            if (i > 0)
            {
                // Points at (0,0,0), (3,4,0) and (3,4,2) give segments of 5 and 2, so distance is
                // 7.
                distance += (path[i - 1] - path[i]).magnitude;
            }
        }
    }

    void OnDrawGizmos()
    {
        if (points.Length > 1)
        {
            Gizmos.color = gizmosColor;
            for (int i = 1; i < points.Length; i++)
            {
                Gizmos.DrawLine(points[i - 1].position, points[i].position);
            }
        }
    }

    public override void Go(FactorySelectTruck truck, float speed)
    {
        // Duration is distance over speed, so 7 units at speed 1 take 7 s; the curve is at least
        // as long as the straight segments, so the truck runs at or above speed.
        truck.MyTransform
            .DOPath(path, distance / speed, PathType.CatmullRom, PathMode.Full3D, 10, null)
            .SetLookAt(0.01f)
            .SetEase(Ease.Linear)
            .OnComplete(() => { truck.PathCompleted(this); })
            .OnUpdate(() => {  KeepInRightPosition(truck.transform); });
    }

    void KeepInRightPosition(Transform truck)
    {
        Vector3 newRotation = truck.localRotation.eulerAngles.CopyChangeZ(0);
        truck.localRotation = Quaternion.Euler(newRotation);
    }

}
