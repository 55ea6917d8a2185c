/*
 * Groups one head's tools, slides the group between the on and off points as the head is enabled
 * or disabled, and runs a repeating hint timer. Initialise hands each tool the arm, the head and
 * this container. Enable slides the group in, optionally enables the tools and starts the timer.
 * Each Interacted call restarts the countdown, so hints only appear after timeToShowHint seconds
 * with no interaction.
 */
using DG.Tweening;
using UnityEngine;

public class ChocolateUtilsContainer : MonoBehaviour
{
	protected ChocolateMachineArm machineArm;

	protected ChocolateMachineHead machineHead;

	[SerializeField]
	protected ChocolateUtil[] utils;

	[SerializeField]
	protected Transform onPoint;

	[SerializeField]
	protected Transform offPoint;

	[SerializeField]
	private bool enableUtilsOnStart = true;

	[SerializeField]
	protected float enableDisableDuration = 0.5f;

	[SerializeField]
	private float timeToShowHint = 3.5f;

	protected bool isEnabled;

	public virtual void Initialise(ChocolateMachineArm _machineArm, ChocolateMachineHead _machineHead)
	{
		machineArm = _machineArm;
		machineHead = _machineHead;
		foreach (ChocolateUtil chocolateUtil in utils)
		{
			chocolateUtil.Initialise(machineArm, machineHead, this);
		}
	}

	public virtual void Enable()
	{
		transform.DOLocalMove(onPoint.localPosition, enableDisableDuration);
		if (enableUtilsOnStart)
		{
			foreach (ChocolateUtil chocolateUtil in utils)
			{
				chocolateUtil.Enable();
			}
		}
		isEnabled = true;
		// ShowHint keeps rescheduling itself while isEnabled stays true. Disable stops the chain
		// through that flag.
		Invoke("ShowHint", timeToShowHint);
	}

	public virtual void Disable()
	{
		transform.DOLocalMove(offPoint.localPosition, enableDisableDuration);
		foreach (ChocolateUtil chocolateUtil in utils)
		{
			chocolateUtil.Disable();
		}
		isEnabled = false;
	}

	private void ShowHint()
	{
		if (isEnabled)
		{
			Hint();
			Invoke("ShowHint", timeToShowHint);
		}
	}

	protected virtual void Hint()
	{
	}

	protected virtual void CancelHint()
	{
	}

	public void Interacted()
	{
		CancelInvoke("ShowHint");
		CancelHint();
		Invoke("ShowHint", timeToShowHint);
	}
}
