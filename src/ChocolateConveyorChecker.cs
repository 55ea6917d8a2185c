/*
 * Tracks which Chocolate objects are inside this trigger volume, adding each one once on enter and
 * removing it on exit. A static list of every live checker lets RemoveFromCheckers drop a
 * chocolate from all of them at once. Pickup code uses this when it takes a chocolate off a
 * conveyor, so the chocolate can't be picked again even without an exit event.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChocolateConveyorChecker : MonoBehaviour
{
    /// <summary>
    /// Filled in Awake and emptied in OnDestroy, so it holds only live checkers.
    /// </summary>
    static List<ChocolateConveyorChecker> checkers = new List<ChocolateConveyorChecker>();

    List<Chocolate> chocolatesOnConveyor = new List<Chocolate>();

    private void Awake()
    {
        checkers.Add(this);
    }

    private void OnDestroy()
    {
        checkers.Remove(this);
    }

    public static void RemoveFromCheckers(Chocolate chocolate)
    {
        foreach (ChocolateConveyorChecker checker in checkers)
        {
            checker.RemoveChocolate(chocolate);
        }
    }

    private void OnTriggerEnter(Collider collider)
    {
        var chocolate = collider.GetComponent<Chocolate>();
        // The Contains check keeps a chocolate with several colliders from being listed twice.
        if (chocolate && !chocolatesOnConveyor.Contains(chocolate))
        {
            chocolatesOnConveyor.Add(chocolate);
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        var chocolate = collider.GetComponent<Chocolate>();
        if (chocolate)
        {
            chocolatesOnConveyor.Remove(chocolate);
        }
    }

    public bool IsBusy()
    {
        if (chocolatesOnConveyor.Count > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public Chocolate GetClosestChocolate(Vector3 position)
    {
        float minimumDistance = float.MaxValue;
        Chocolate nearestChocolate = null;
        foreach (Chocolate chocolate in chocolatesOnConveyor)
        {
            // Squared distances sort the same way as real ones and need no square root. The method
            // returns null when the list is empty.
            float distance = (chocolate.MyTransform.position - position).sqrMagnitude;
            if (distance < minimumDistance)
            {
                minimumDistance = distance;
                nearestChocolate = chocolate;
            }
        }

        return nearestChocolate;
    }

    void RemoveChocolate(Chocolate chocolate)
    {
        if (chocolatesOnConveyor.Contains(chocolate))
            chocolatesOnConveyor.Remove(chocolate);
    }
}
