/*
 * Scales the flame uniformly by a volume value; Reset shrinks it to zero so it vanishes.
 */
using UnityEngine;

public class FlameUnderPot : MonoBehaviour {

	private Transform thisTransform;

	// Use this for initialization
	void Start () {
		thisTransform = GetComponent<Transform>();
	}
	
	public void ChangeVolum(float vol)
	{
		thisTransform.localScale = Vector3.one*vol;
	}

	public void Reset()
	{
		thisTransform.localScale = Vector3.zero;
	}
}
