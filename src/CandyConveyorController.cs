/*
 * In each frame where ConveyorsCount is above zero, overwrites the Rigidbody's velocity with
 * Velocity; other code sets both values, so a count of zero or less leaves the body to normal
 * physics.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class CandyConveyorController : MonoBehaviour
{
    private Rigidbody _rigidbody;

    private Transform _transform;

    private Vector3 velocity;

    private int conveyoursCount;

    #region GETTERS
    /// <summary>
    /// Rigidbody and Transform are fetched on first use and cached.
    /// </summary>
    public Rigidbody Rigidbody
    {
        get
        {
            if (_rigidbody == null)
            {
                _rigidbody = GetComponent<Rigidbody>();
            }

            return _rigidbody;
        }
    }

    public Transform Transform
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

    public Vector3 Velocity
    {
        get
        {
            return velocity;
        }

        set
        {
            velocity = value;
        }
    }

    public int ConveyorsCount
    {
        get
        {
            return conveyoursCount;
        }

        set
        {
            conveyoursCount = value;
        }
    }
    #endregion

    private float deceleration = 1;

    private void Update()
    {
        if (conveyoursCount > 0)
        {
            UpdateVelocity();
        }
    }

    private void UpdateVelocity()
    {

        // Assigning velocity directly replaces any velocity physics added since the last frame.
        Rigidbody.velocity = Velocity;
    }
}
