/*
 * Declares an event that hands subscribers a string event name.
 */
using UnityEngine;

public partial class AnimalEventReceiver : MonoBehaviour {

	public delegate void AnimalEventHandler(string eventName);

	public event AnimalEventHandler OnAnimalAnimationEvent;
}
