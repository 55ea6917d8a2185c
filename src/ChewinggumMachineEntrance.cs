/*
 * Reports a gum as entered only when its rigidbody moves fast enough and close to the entrance's
 * forward direction.
 */
using UnityEngine;

public class ChewinggumMachineEntrance : MonoBehaviour
{
    public delegate void GumHandler(Chewinggum gum);
    public event GumHandler OnGumEntered;

    [SerializeField]
    private float maxEntryAngleDiff = 15f;
    [SerializeField]
    private float minEntryVelocity = 10f;
    
    public void OnTriggerEnter(Collider col)
    {
        // The velocity must lie within maxEntryAngleDiff degrees of forward, which is under 15
        // degrees by default.
        if (Vector3.Angle(col.attachedRigidbody.velocity, transform.forward) < maxEntryAngleDiff)
        {
            // It must also exceed minEntryVelocity, which is 10 by default.
            if (col.attachedRigidbody.velocity.magnitude > minEntryVelocity)
            {
                Chewinggum gum = col.GetComponent<Chewinggum>();
                if (OnGumEntered != null)
                {
                    OnGumEntered(gum);
                }
            }
        }


    }


}
