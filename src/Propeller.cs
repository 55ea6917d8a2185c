/*
 * Spins this object about its own y axis at rotationSpeed degrees per second, as set by
 * SetRotationSpeed.
 */
using UnityEngine;

public class Propeller : MonoBehaviour
{
    private float rotationSpeed = 1;

    private Transform _transform;

    private void Awake()
    {
        _transform = GetComponent<Transform>();
    }
  
    private void Update()
    {
        // Right-multiplying applies the turn about the local y axis.
        _transform.rotation *= Quaternion.Euler(0, rotationSpeed * Time.deltaTime, 0);
    }

    public void SetRotationSpeed(float value)
    {
        rotationSpeed = value;
    }
}
