/*
 * Swaps the active machine head when its button is touched. A touch only counts while the working
 * area is enabled and the current head isn't busy. ChangeHead disables the old head, enables the
 * given head or a random one, and plays the switch sound.
 */
using System.Collections.Generic;
using ZenvoRix;
using UnityEngine;

public class ChocolateMachinesManager : MonoBehaviour
{
	[SerializeField]
	private DPRaycastReceiver button;

	[SerializeField]
	private ChocolateWorkingArea workingArea;

	[SerializeField]
	private List<ChocolateMachineHead> heads = new List<ChocolateMachineHead>();

	private ChocolateMachineHead currentHead;

	private ChocolateMachineHead lastHead;

	private void Awake()
	{
		button.OnTouch += OnTouch;
	}

	private void OnDestroy()
	{
		button.OnTouch -= OnTouch;
	}

	private void OnTouch(DPRaycastHit rayHit)
	{
		if (workingArea.IsEnabled())
		{
			if (currentHead)
			{
				if (!currentHead.IsBusy())
				{
					ChangeHead();
				}
			}
			else
			{
				ChangeHead();
			}
		}
	}

	public void ChangeHead(ChocolateMachineHead newHead = null)
	{
		if (currentHead)
		{
			currentHead.Disable();
		}
		if (newHead)
		{
			currentHead = newHead;
		}
		else
		{
			currentHead = GetMachineHead();
		}
		currentHead.Enable();
		ChocolateSounds.Play("ArmSwitchButton");
	}

	private ChocolateMachineHead GetMachineHead()
	{
		// Leaves out the current and the previous head. For example, with heads A, B and C,
		// current B and last A, only C can be picked.
		List<ChocolateMachineHead> otherHeads = new List<ChocolateMachineHead>(heads);
		if (currentHead)
		{
			otherHeads.Remove(currentHead);
		}
		if (lastHead)
		{
			otherHeads.Remove(lastHead);
		}
		// lastHead only changes on random picks; passing a head to ChangeHead leaves it as it was.
		lastHead = currentHead;
		return otherHeads[Random.Range(0, otherHeads.Count)];
	}
}
