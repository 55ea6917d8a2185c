/*
 * Keeps a truck moving through a graph of route pieces without end: Start sends it onto the start
 * piece, and each piece calls PathCompleted when finished, which picks a random follower and
 * starts it. When purchases are enabled, followers leading to a purchasable scene that has not
 * been bought are left out.
 */
using UnityEngine;
using System.Collections.Generic;

public class FactorySelectTruck : MonoBehaviour {

    [SerializeField] private FactorySelectTruckPath startPoint;
    private Transform _transform;

    [SerializeField] private float speed = 1;

    public Transform MyTransform
    {
        get
        {
            if (_transform == null)
            {
                _transform = GetComponent<Transform>();
            }
            return _transform;
        }
    }

    public void PathCompleted(FactorySelectTruckPath path)
    {
        List<FactorySelectTruckPath> options = path.GetConnectedPaths();
        if (CandyFactoryIAPHelper.Instance.IsIAPEnabled())
        {
            options = RemoveUnpurchasedPaths(options);
        }

        // Integer Random.Range excludes its upper bound, so three options give index 0, 1 or 2; an
        // empty list makes the lookup below throw.
        int nextPathNumber = Random.Range(0, options.Count);
        FactorySelectTruckPath nextPath = options[nextPathNumber];
        nextPath.Go(this, speed);
    }

    void Start()
    {
        startPoint.Go(this, speed);
    }

    List<FactorySelectTruckPath> RemoveUnpurchasedPaths(List<FactorySelectTruckPath> paths)
    {
        // Builds a new list so the piece's own connected list, which GetConnectedPaths hands out
        // directly, stays unchanged.
        List<FactorySelectTruckPath> returnPaths = new List<FactorySelectTruckPath>();
        for (int i = 0; i < paths.Count; i++)
        {
            FactorySelectTruckPath path = paths[i];
            if (CandyFactoryIAPHelper.Instance.IsSceneTypePurchased(path.NavigateTo)
                || !CandyFactoryIAPHelper.Instance.IsIAPType(path.NavigateTo))
            {
                returnPaths.Add(paths[i]);
            }
        }
        return returnPaths;
    }


}
