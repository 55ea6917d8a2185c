/*
 * Fades the child projector shadows in and out by animating each field of view between zero and
 * the value it had at Awake. Enable and Disable each stop the opposite coroutine before starting
 * their own, so the latest call wins.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class WinegumShadows : MonoBehaviour
{

    List<Projector> projectors;
    List<float> projectorsFOV;

    [SerializeField] float onOffTime = 0.5f;

    Coroutine enableRoutine;
    Coroutine disableRoutine;

    void Awake()
    {
        // The original angles are captured once here and are the targets every later fade-in
        // returns to.
        projectors = new List<Projector>(GetComponentsInChildren<Projector>());
        projectorsFOV = new List<float>();

        for (int i = 0; i < projectors.Count; i++)
        {
            projectorsFOV.Add(projectors[i].fieldOfView);
        }
    }

    public void Enable()
    {
        if (disableRoutine != null)
            StopCoroutine(disableRoutine);
        enableRoutine = StartCoroutine(EnableAllProjectors());
    }

    IEnumerator EnableAllProjectors()
    {

        float startTime = Time.time;
        // Progress is judged by the first projector alone, on the assumption that all projectors
        // move together.
        while (projectors[0].fieldOfView < projectorsFOV[0])
        {
            // Lerp starts from the current value, not the starting one, while t rises from 0 to 1
            // over onOffTime. The motion is fast at first, then slow, and at t of 1 (0.5 seconds
            // by default) the angle reaches the target.
            float currentTime = (Time.time - startTime) / onOffTime;
            for (int i = 0; i < projectors.Count; i++)
            {
                projectors[i].fieldOfView = Mathf.Lerp(projectors[i].fieldOfView, projectorsFOV[i], currentTime);
            }
            yield return null;
        }
        // Sets every projector exactly, since the loop checked only the first one.
        for (int i = 0; i < projectors.Count; i++)
        {
            projectors[i].fieldOfView = projectorsFOV[i];
        }
        yield return null;
    }

    IEnumerator DisableAllProjectors()
    {
        float startTime = Time.time;
        while (projectors[0].fieldOfView > 0)
        {
            float currentTime = (Time.time - startTime) / onOffTime;
            for (int i = 0; i < projectors.Count; i++)
            {
                projectors[i].fieldOfView = Mathf.Lerp(projectors[i].fieldOfView, 0, currentTime);
            }
            yield return null;
        }
        // As with fading in, every projector is pinned to zero here because the loop tested only
        // the first.
        for (int i = 0; i < projectors.Count; i++)
        {
            projectors[i].fieldOfView = 0;
        }
        yield return null;
    }

    public void Disable()
    {
        if (enableRoutine != null)
            StopCoroutine(enableRoutine);
        disableRoutine = StartCoroutine(DisableAllProjectors());
    }

}
