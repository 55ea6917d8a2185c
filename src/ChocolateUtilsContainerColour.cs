/*
 * Hints by swinging the door of one randomly chosen colour picker.
 */
using UnityEngine;

public class ChocolateUtilsContainerColour : ChocolateUtilsContainer
{
	protected override void Hint()
	{
		int index = Random.Range(0, utils.Length);
		(utils[index] as ChocolateUtilColourPicker).ShowHint();
	}
}
