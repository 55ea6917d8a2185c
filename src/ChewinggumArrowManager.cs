/*
 * Counts lit arrows: each arrow's starting Disable brings enabledCount to minus the arrow count,
 * each lit arrow adds one, and each timed-out arrow takes one away.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class ChewinggumArrowManager : MonoBehaviour
{
    [SerializeField]
    private ChewinggumArrow[] arrows;
    [SerializeField]
    private float fadeInDuration = 0.3f;
    [SerializeField]
    private float timeToDisable = 25.0f;

    private int enabledCount = 0;
    private bool enabled = false;

	public Action OnEnabled;

    private void Awake()
    {
		foreach (ChewinggumArrow arrow in arrows)
        {
            arrow.Initialise(this, fadeInDuration, timeToDisable);
        }
    }

    public void ArrowEnabled()
    {
        if (!enabled)
        {
            enabledCount++;
            // With three arrows the count runs -3, -2, -1, 0; reaching 0 fires OnEnabled once and
            // stops counting until Disable.
            if (enabledCount == 0)
            {
                if (OnEnabled != null)
                {
                    OnEnabled();
                }
                enabled = true;
            }
        }
    }

    public void ArrowDisabled()
    {
        if (!enabled)
        {
            enabledCount--;
        }
    }

    public void Disable()
    {
        foreach (ChewinggumArrow arrow in arrows)
        {
            arrow.Disable();
        }
        // Set after the loop, because the arrows' ArrowDisabled calls above do not count while
        // enabled is still true.
        enabledCount = -arrows.Length;
        enabled = false;
    }
}
