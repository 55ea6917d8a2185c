/*
 * A machine head that sprays one colour at a time. SetColor runs when a colour picker docks the
 * arm: it stores the colour, marks the head ready and blocks snapping. While the head is dragged
 * in range, OnDragging turns on just the particle system for that colour and asks the chocolate to
 * change colour once. It also loops the spray sound and turns snapping back on after 0.5 s.
 * Leaving range or ending the drag stops emission and the sound.
 */
using UnityEngine;

public class ChocolateMachineColouringHead : ChocolateMachineHead
{
	[SerializeField]
	private Transform particleTransform;

	[SerializeField]
	private ParticleSystem[] particles;

	private ChocolateColour particlesColour;

	private Color color;

	private bool startedChangingColor;

	private bool canSnap = true;

	public void SetColor(ChocolateColour newChocolateColour, Color newColor)
	{
		particlesColour = newChocolateColour;
		color = newColor;
		// Reset so the new colour is applied to the chocolate again on the next drag.
		startedChangingColor = false;
		isReady = true;
		DisableSnapping();
	}

	public ChocolateColour GetColour()
	{
		return particlesColour;
	}

	public override void Disable()
	{
		base.Disable();
		for (int i = 0; i < particles.Length; i++)
		{
			particles[i].enableEmission = false;
		}
		if (ChocolateSounds.IsSoundPlaying("NozzleSprayLoop"))
		{
			ChocolateSounds.Stop("NozzleSprayLoop");
		}
	}

	protected override void OnDragging()
	{
		if (isInChocolateRange)
		{
			if (isReady)
			{
				for (int i = 0; i < particles.Length; i++)
				{
					// particles is indexed by the ChocolateColour value, so the array order must
					// follow the enum.
					if (i == (int)particlesColour)
					{
						particles[i].enableEmission = true;
					}
					else
					{
						particles[i].enableEmission = false;
					}
				}
				// If the holder is busy, the flag stays false and the colour is tried again on a
				// later drag frame.
				if (!startedChangingColor && !chocolateCustomizationHolder.IsBusy())
				{
					chocolateCustomizationHolder.AddColour(color, particlesColour);
					startedChangingColor = true;
				}
				if (!ChocolateSounds.IsSoundPlaying("NozzleSprayLoop"))
				{
					ChocolateSounds.Play("NozzleSprayLoop");
				}
				if (!canSnap)
				{
					// This is scheduled on every drag frame, but the first EnableSnapping call
					// cancels the others.
					Invoke("EnableSnapping", 0.5f);
				}
			}
		}
		else
		{
			particles[(int)particlesColour].enableEmission = false;
			if (ChocolateSounds.IsSoundPlaying("NozzleSprayLoop"))
			{
				ChocolateSounds.Stop("NozzleSprayLoop");
			}
		}
	}

	protected override void OnDragEnd()
	{
		base.OnDragEnd();
		foreach (ParticleSystem particleSystem in particles)
		{
			particleSystem.enableEmission = false;
		}
		EnableSnapping();
		ChocolateSounds.Stop("NozzleSprayLoop");
	}

	private void EnableSnapping()
	{
		// Cancels any pending call so an older timer can't flip the flag after a newer state
		// change.
		CancelInvoke("EnableSnapping");
		canSnap = true;
	}

	private void DisableSnapping()
	{
		CancelInvoke("EnableSnapping");
		canSnap = false;
	}

	public bool CanSnap()
	{
		return canSnap;
	}
}
