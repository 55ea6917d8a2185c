/*
 * Pushes a rigidbody upward each physics step at an offset point. The push grows the lower that
 * point sits below waterLevel plus floatHeight and is damped by the body's vertical speed.
 */
using UnityEngine;
public class Floater : MonoBehaviour
{
    // User Inputs
    public float waterLevel;
    /// <summary>
    /// With floatHeight 2, a point 1 unit under the water gives forceFactor 1.5, a point at the
    /// surface gives 1, and a point 2 units above gives 0, where the force stops.
    /// </summary>
    public float floatHeight;
    public Vector3 buoyancyCentreOffset;
    /// <summary>
    /// The uplift shrinks while the body rises and grows while it sinks, by vertical speed times
    /// this value.
    /// </summary>
    public float bounceDamp;

    // FixedUpdate is called at a fixed interval and is independent of frame rate. Put physics code here.
    void FixedUpdate()
    {
        // Work out the point on the rigidbody where the forces are to be applied
        Vector3 actionPoint = transform.position + transform.TransformDirection(buoyancyCentreOffset);

        // Work out the distance of the action point below the surface of the water
        float heightDifference = actionPoint.y - waterLevel;

        // Calculate the depth the object is at as a percentage of it's float height
        float forceFactor = 1.0f - ((heightDifference) / floatHeight);

        // Apply a force to the centre of mass of the rigidbody (relative to action point)
        if (forceFactor > 0.0f)
        {
            // Cancel gravity out
            Vector3 uplift = -Physics.gravity * (forceFactor - GetComponent<Rigidbody>().velocity.y * bounceDamp);

            // Applied at the offset point rather than the centre of mass, so it also adds torque.
            GetComponent<Rigidbody>().AddForceAtPosition(uplift, actionPoint);
        }
    }
}
