using UnityEngine;


public class AnimalEventReceiver : MonoBehaviour {
	public delegate void AnimalEventHandler(string eventName);

	public event AnimalEventHandler OnAnimalAnimationEvent;

	void OnAnimationEvent(string animationEventString)
	{
		if(OnAnimalAnimationEvent != null){
			OnAnimalAnimationEvent(animationEventString);
		}
	}

}
