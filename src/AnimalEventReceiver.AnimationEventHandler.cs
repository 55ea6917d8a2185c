/*
 * Passes each animation event string on to any OnAnimalAnimationEvent subscribers.
 */
using UnityEngine;


public partial class AnimalEventReceiver : MonoBehaviour {

	void OnAnimationEvent(string animationEventString)
	{
		// Skipped when nothing is subscribed.
		if(OnAnimalAnimationEvent != null){
			OnAnimalAnimationEvent(animationEventString);
		}
	}

}
