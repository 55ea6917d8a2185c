/*
 * Pulls candies into a swirling descent. Candy objects entering the trigger lose Unity gravity and
 * join a list. Each physics step every listed candy gets a swirl force plus a replacement gravity
 * along the pivot's down axis, and leaving the trigger drops it from the list and gives its gravity
 * back.
 */
using System.Collections.Generic;
using UnityEngine;

public class Drain : MonoBehaviour
{
    public List<GameObject> candiesInMachine;
    public Transform pivot;

    private void OnTriggerEnter(Collider other)
    {
        // Matches the exact name Unity gives instances spawned from a prefab called Candy, so
        // renamed or hand-placed candies are ignored.
        if (other.name == "Candy(Clone)")
        {
            other.GetComponent<Rigidbody>().useGravity = false;
            candiesInMachine.Add(other.gameObject);
        }
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.name == "Candy(Clone)")
        {
            other.GetComponent<Rigidbody>().useGravity = true;
            candiesInMachine.Remove(other.gameObject);
        }
    }

    private void FixedUpdate()
    {
        if (candiesInMachine.Count == 0)
        {
            return;
        }
        for (int i = 0; i < candiesInMachine.Count; i++)
        {
            candiesInMachine[i].GetComponent<Rigidbody>().AddForce(GetAngularForce(candiesInMachine[i].transform.position) * 5);
            // Replaces the disabled gravity, pointed along the pivot's down axis rather than world
            // down.
            candiesInMachine[i].GetComponent<Rigidbody>().AddForce(-pivot.transform.up * 9.81f);
            Debug.DrawLine(pivot.position, pivot.position - pivot.transform.up * 9.81f, Color.red);
        }
    }

    private Vector3 GetAngularForce(Vector3 curPos)
    {
        Vector3 centre = curPos - pivot.position;
        float distance = Vector3.Distance(curPos, pivot.position);

        Vector2 normalXZ = new Vector2(-centre.z, centre.x).normalized;
        // A candy 1 unit along +x from the pivot gives (0, -3, 1), about (0, -0.95, 0.32) once
        // normalized; at 3 units it is (0, -1, 1), about (0, -0.71, 0.71), so nearer candies are
        // pushed down more steeply.
        Vector3 output = new Vector3(normalXZ.x, 3 * (-1 / distance), normalXZ.y);
 
        return output.normalized;
    }
}
