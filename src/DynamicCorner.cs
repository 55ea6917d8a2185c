/*
 * Gives a corner body four damped springs, one to the center body, one to its vertical partner and
 * one to each ring neighbour. The center spring is twice as stiff as the others, and StartUp also
 * stops gravity on the center body and sets interpolation on every connected body.
 */
using UnityEngine;

public class DynamicCorner : MonoBehaviour
{
    public SpringJoint toMid;
    public SpringJoint toDown;
    public SpringJoint toLeft;
    public SpringJoint toRight;

    private Rigidbody _rigidbody;


    private void Awake()
    {
        _rigidbody = this.GetComponent<Rigidbody>();
    }

    /// <summary>
    /// The caller must add this component after the Rigidbody, since Awake looks it up and the
    /// springs move it.
    /// </summary>
    public void StartUp(Transform mid, Transform down, Transform left, Transform right)
    {
        toMid = gameObject.AddComponent<SpringJoint>();
        toDown = gameObject.AddComponent<SpringJoint>();
        toLeft = gameObject.AddComponent<SpringJoint>();
        toRight = gameObject.AddComponent<SpringJoint>();

        toMid.connectedBody = mid.GetComponent<Rigidbody>();
        // The center spring is stiffer (100, damper 10) than the vertical and neighbour springs
        // (50, damper 5), so the corners hold their distance from the center more firmly than the
        // shape keeps its edges.
        toMid.spring = 100f;
        toMid.damper = 10f;

        toDown.connectedBody = down.GetComponent<Rigidbody>();
        toDown.spring = 50f;
        toDown.damper = 5f;

        toLeft.connectedBody = left.GetComponent<Rigidbody>();
        toLeft.spring = 50f;
        toLeft.damper = 5f;

        toRight.connectedBody = right.GetComponent<Rigidbody>();
        toRight.spring = 50f;
        toRight.damper = 5f;

        // The center body floats and moves only through springs and collisions, while the corners
        // still fall under gravity.
        mid.GetComponent<Rigidbody>().useGravity = false;

        // Interpolation smooths the rendered motion between physics steps, which the meshes read
        // every frame.
        mid.GetComponent<Rigidbody>().interpolation = RigidbodyInterpolation.Interpolate;
        down.GetComponent<Rigidbody>().interpolation = RigidbodyInterpolation.Interpolate;
        left.GetComponent<Rigidbody>().interpolation = RigidbodyInterpolation.Interpolate;
        right.GetComponent<Rigidbody>().interpolation = RigidbodyInterpolation.Interpolate;

        RigidbodySleep();
    }

    private void RigidbodySleep()
    {
        GetComponent<Rigidbody>().Sleep();
    }
}
