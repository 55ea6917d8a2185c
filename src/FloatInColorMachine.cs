/*
 * Each frame lifts the rigidbody at an offset point, harder the further that point sits below
 * waterLevel plus floatHeight, and pushes it randomly sideways whenever its speed is under 1.
 */
using DG.Tweening;
using UnityEngine;

public class FloatInColorMachine : MonoBehaviour
{
    public float waterLevel = 4f;
    public float floatHeight = 2f;
    public float bounceDamp = 0.05f;
    public Vector3 buoyancycentreOffset;

    float forceFactor;
    Vector3 actionPoint;
    Vector3 upLift;

    Rigidbody rigidbody;

    // Start is called before the first frame update
    void Start()
    {
        rigidbody = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        actionPoint = transform.position + transform.TransformDirection(buoyancycentreOffset);
        // With the defaults, y 5 gives 0.5, while y 6 or higher gives zero or less, so no lift is
        // added.
        forceFactor = 1f - ((actionPoint.y - waterLevel) / floatHeight);

        if (forceFactor>0f)
        {
            upLift = -Physics.gravity * (forceFactor - rigidbody.velocity.y * bounceDamp);
            rigidbody.AddForceAtPosition(upLift, actionPoint);
        }

        if (rigidbody.velocity.magnitude < 1)
        {
            rigidbody.AddForce(new Vector3(Random.Range(-1f, 1f), 0, Random.Range(-1f, 1f)));            
        }
    }
}
