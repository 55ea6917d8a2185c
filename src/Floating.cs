/*
 * Moves the object back and forth along a direction around its position at Awake, following a sine
 * wave each frame.
 */
using UnityEngine;

// Allows an object to float up and down. For example shuriken.

public class Floating : MonoBehaviour
{
    float currentAngle = 0;
    Vector3 startPos;
    [SerializeField] float Length = 0.05f;
    [SerializeField] float speed = 1;
    [SerializeField] Vector3 direction = Vector3.up;
    void Awake()
    {
        startPos = transform.position;
        direction = direction.normalized;
    }
    void Update()
    {
        currentAngle += Time.deltaTime * speed;
        // Wraps the angle after one full cycle (2π radians) so it stays small.
        if (currentAngle >= 360 * Mathf.Deg2Rad) currentAngle -= 360 * Mathf.Deg2Rad;
        Vector3 pos = startPos + Mathf.Sin(currentAngle) * Length * direction;
        transform.position = pos;
    }
}
