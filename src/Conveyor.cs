using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A conveyor belt: a trigger that drives the candies on it, through their CandyConveyorController, along its forward direction.
/// </summary>
public class Conveyor : MonoBehaviour
{
    static List<Conveyor> conveyors = new List<Conveyor>();

    [SerializeField] private float speed = 1f;

    List<CandyConveyorController> controllers = new List<CandyConveyorController>();

    private void Awake()
    {
        conveyors.Add(this);
    }

    private void OnDestroy()
    {
        conveyors.Remove(this);
    }

    public static void RemoveFromControllers(CandyConveyorController controller)
    {
        foreach (Conveyor conveyor in conveyors)
        {
            conveyor.controllers.Remove(controller);
        }
        controller.ConveyorsCount = 0;
    }

    private void OnTriggerEnter(Collider collider)
    {
        var controller = collider.GetComponent<CandyConveyorController>();
        if (controller && !controllers.Contains(controller))
        {
            controllers.Add(controller);
            controller.ConveyorsCount++;
            controller.Velocity = transform.forward * speed;
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        var controller = collider.GetComponent<CandyConveyorController>();
        if (controller && controllers.Remove(controller))
        {
            controller.ConveyorsCount--;
        }
    }
}
