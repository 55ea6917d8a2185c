/*
 * Requests 60 frames per second as soon as this object wakes.
 */
using UnityEngine;

public class SetFrameRate : MonoBehaviour
{
    private void Awake()
    {
        Application.targetFrameRate = 60;
    }
}
