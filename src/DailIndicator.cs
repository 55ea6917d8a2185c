/*
 * Turns a dial pin about Y by volume times 255 degrees, so 0.5 gives 127.5.
 */
using UnityEngine;

public class DailIndicator : MonoBehaviour {

	[SerializeField]
	private Transform pin;

	public void SetVolume(float volume)
	{
		pin.rotation = Quaternion.Euler(pin.rotation.eulerAngles.CopyChangeY(volume*255));
	}
}
