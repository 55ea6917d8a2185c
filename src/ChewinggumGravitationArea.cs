/*
 * Pulls every rigidbody inside this trigger toward gravitationPoint with a force of constant size
 * each physics step. Bodies join on trigger enter or through AddGumToTheArea, and leave on trigger
 * exit or through RemoveGumFromTheArea. The area registers itself with ChewinggumGravityManager
 * for its lifetime.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChewinggumGravitationArea : MonoBehaviour
{
    [SerializeField]
    private Transform gravitationPoint;

    public List<Rigidbody> objectsInTheArea = new List<Rigidbody>();

    private Transform _transform;
    [SerializeField]
    private float gravitationPointForce = 9.81f;

    private void Awake()
    {
        ChewinggumGravityManager.AddGravityArea(this);
        _transform = GetComponent<Transform>();
    }
    private void OnDestroy()
    {
        ChewinggumGravityManager.RemoveGravityAreas(this);
    }


    private void OnTriggerEnter(Collider collider)
    {
        Rigidbody body = collider.GetComponent<Rigidbody>();
        // The Contains check keeps a body from being listed twice, which would double its pull.
        if (body && !objectsInTheArea.Contains(body))
        {
            objectsInTheArea.Add(body);
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        Rigidbody body = collider.GetComponent<Rigidbody>();
        if (body)
        {
            RemoveGumFromTheArea(body);
        }
    }

    private void FixedUpdate()
    {
        foreach (Rigidbody body in objectsInTheArea)
        {
            // Normalising makes the pull independent of distance: a body 1 unit away and one 10
            // units away both get gravitationPointForce, in the default Force mode.
            body.AddForce((gravitationPoint.position - body.position).normalized * gravitationPointForce);
        }
    }

    public void AddGumToTheArea(Rigidbody gum)
    {
        if (!objectsInTheArea.Contains(gum))
        {
            objectsInTheArea.Add(gum);
            // Unlike trigger entry, adding through this method also freezes Y. Removal clears
            // every constraint, not only this one.
            gum.constraints = RigidbodyConstraints.FreezePositionY;
        }
    }

    public void RemoveGumFromTheArea(Rigidbody gum)
    {
        // Removes at most one matching entry, and resets constraints only if the body was actually
        // listed.
        foreach (Rigidbody body in objectsInTheArea.ToArray())
        {
            if (body == gum)
            {
                objectsInTheArea.Remove(body);
                gum.constraints = RigidbodyConstraints.None;
                break;
            }
        }
    }

    /// <summary>
    /// Compares against the gum's rigidbody, so a match is found whichever path added the body.
    /// </summary>
    public bool Contains(Chewinggum gum)
    {
        foreach (Rigidbody body in objectsInTheArea.ToArray())
        {
            if (body == gum.MyRigidbody)
            {
                return true;
            }
        }
        return false;
    }
}
