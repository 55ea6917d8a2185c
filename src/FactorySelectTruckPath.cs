/*
 * Base for one piece of the truck's route, holding the pieces that may follow it and the scene it
 * leads to; the Go overrides end by handing the truck back through its PathCompleted.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public abstract class FactorySelectTruckPath : MonoBehaviour
{

    [SerializeField] private List<FactorySelectTruckPath> connectedPaths;
    [SerializeField] private SceneType navigateTo;

    public SceneType NavigateTo
    {
        get { return navigateTo; }
        set { navigateTo = value; }
    }

    public abstract void Go(FactorySelectTruck truck, float speed);

    public List<FactorySelectTruckPath> GetConnectedPaths()
    {
        return connectedPaths;
    }

}
