/*
 * Forwards hold and eat animation calls to the CandyFactoryAnimal found among its children in
 * Start.
 */
using UnityEngine;
using ZenvoRix;

public class AnimalInFeedingScreen : MonoBehaviour
{
	[SerializeField]
	private Collider mouthDetector;
	private CandyFactoryAnimal animationControll;
	// Use this for initialization
	void Start ()
	{
		animationControll = GetComponentInChildren<CandyFactoryAnimal> ();
	}

	public void PlayHoldCandyAni ()
	{
		animationControll.PlayHoldCandyAni ();
	}

	public void StopHoldCandyAni ()
	{
		animationControll.StopHoldCandyAni ();
	}

	public void PlayStartEatingAni ()
	{
		// The mouth detector is turned off first, then eating starts with reaction type 0, taste
		// 0.
		mouthDetector.enabled = false;
		animationControll.PlayStartEatingAni (new EatReaction (0, 0), Color.white);
	}
}
