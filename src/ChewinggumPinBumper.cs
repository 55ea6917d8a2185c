/*
 * Runs one pin bumper through a small state machine. Appear raises it and enables bumping, a first
 * bump tints it with the gum's colour, and a second bump on the coloured pin hides it and raises
 * OnDisappeared. Hide lowers it, disables the ChewinggumBumper and restores startColor. Each
 * method sets the state when its tween starts and advances it in the tween's OnComplete.
 */
using UnityEngine;
using DG.Tweening;
using System;

[RequireComponent(typeof(ChewinggumBumper))]
[SelectionBase]
public class ChewinggumPinBumper : MonoBehaviour {
	public Action OnDisappeared;

    private enum State
    {
        Hidden,
        Appearing,
        Normal,
        ChangingColour,
        Coloured,
        Disappearing,

    }

	[SerializeField]
	private MeshRenderer light;
	private float yMovement = 1;
	private float interactionTime = 0.3f;

	/// <summary>
	/// Defaults to Hidden, the enum's first value, until Appear or Hide runs.
	/// </summary>
	private State state;

    private ChewinggumBumper bumper;
    private ChewinggumPinBumperManager manager;

	private Color startColor;
	private Material material;
	private Vector3 startLocalPos;

    public void Initialise(ChewinggumPinBumperManager _manager, Color bumperStartColor)
	{
		manager = _manager;
		material = light.material;
        bumper = GetComponent<ChewinggumBumper>();
        bumper.OnBumped += OnBumped;
		// The position at Initialise is the raised position that Appear returns to and Hide lowers
		// from.
		startLocalPos = transform.localPosition;
		startColor = bumperStartColor;
		material.DOColor(startColor, "_TintColor", 0.3f);

	}

    private void OnDestroy()
    {
        bumper.OnBumped -= OnBumped;
    }

    public void ChangeColor(Color newColor, float time = 0.3f)
	{
		state = State.ChangingColour;

        material.DOColor(newColor, "_TintColor", time).OnComplete(() =>
        {
            state = State.Coloured;
        });
    }

	public void Appear(float time = 0.3f)
	{
		state = State.Appearing;

		transform.DOLocalMove(startLocalPos, time).OnComplete(() =>
        {
            bumper.Enable();
            state = State.Normal;
        });

        ChewinggumSounds.Play("PinsAppear");

        GetComponentInChildren<ParticleSystem>().Play();
    }

	private void Disappear()
	{
        Hide();

        if (OnDisappeared != null)
        {
            OnDisappeared();
        }

        ChewinggumSounds.Play("PinsAppear");

        GetComponentInChildren<ParticleSystem>().Stop();
    }

    public void Hide()
    {
        state = State.Disappearing;
        transform.DOLocalMove(startLocalPos - transform.up * yMovement, interactionTime).OnComplete(() =>
        {
            bumper.Disable();
            material.DOColor(startColor, "_TintColor", 0.3f);
            state = State.Hidden;
        });
    }

	void OnBumped(Chewinggum gum)
	{
        // Bumps in Hidden, Appearing, ChangingColour or Disappearing change no state; every bump
        // still plays the bounce sound.
        switch(state)
        {
            case State.Normal:
                ChangeColor(gum.GetColor(), interactionTime);
                break;
            case State.Coloured:
                Disappear();
                break;
        }

        ChewinggumSounds.Play("BallBounceMetal");
    }

    public bool IsActive()
    {
        // Appearing and ChangingColour count as active, along with Normal and Coloured.
        if (state == State.Disappearing || state == State.Hidden)
        {
            return false;
        }
        return true;
    }
} 
