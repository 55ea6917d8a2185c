/*
 * Turns drag input into a lever pull. Rotation deltas from the drag component are summed, and once
 * they pass the threshold the pull event fires and the lever springs back to its off rotation.
 * Activate plays the same swing on its own, to on and back to off.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class ChocolateLever : MonoBehaviour
{
    public Action OnLeverPulled;

    [SerializeField]
    private ChocolateDragRotate drag;
    private float currentRotation;

    [SerializeField]
    private Transform offRotation;
    [SerializeField]
    private Transform onRotation;
    [SerializeField]
    private float angleToEnable = 70f;
    [SerializeField]
    private float moveSpeed = 0.3f;

    void Awake()
    {
        drag.OnDragging += OnDragging;
        drag.OnDragStart += OnDragStart;
        drag.OnDragEnd += OnDragEnd;
    }

    void OnDestroy()
    {
        drag.OnDragging -= OnDragging;
        drag.OnDragStart -= OnDragStart;
        drag.OnDragEnd -= OnDragEnd;
    }

    private void OnDragging(float angle)
    {
        // Deltas add up from the last drag start: 30, 25 and 20 give 75, which passes the default
        // 70 and fires once, after which the sum restarts at zero.
        currentRotation += angle;
        if(Mathf.Abs(currentRotation) > angleToEnable)
        {
            drag.StopDragging();
            currentRotation = 0f;
            if (OnLeverPulled != null)
            {
                OnLeverPulled();
            }
            Deactivate();
        }
    }

    private void OnDragStart()
    {
        currentRotation = 0f;
    }

    private void OnDragEnd()
    {
        Deactivate();
    }

    private void Deactivate()
    {
        // Running tweens are killed first so the spring-back is not fought by a swing still in
        // progress.
        transform.DOKill();
        transform.DOLocalRotate(offRotation.localRotation.eulerAngles, moveSpeed);
    }

    public void Activate()
    {
        transform.DOKill();
        transform.DOLocalRotate(onRotation.localRotation.eulerAngles, moveSpeed).OnComplete(() =>
        {
            Deactivate();
        });
    }
}
