using UnityEngine;

public class ChocolateUtilsContainerColour : ChocolateUtilsContainer
{
	protected override void Hint()
	{
		int num = Random.Range(0, utils.Length);
		(utils[num] as ChocolateUtilColourPicker).ShowHint();
	}
}
