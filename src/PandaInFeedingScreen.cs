/*
 * Controls the feeding-screen panda: tap reactions, the welcome, refuse and goodbye animations
 * with their sounds, and head tracking of the first finger. Global touch-down and touch-up events
 * set a touching flag, and after a 0.5-second hold Update turns the head toward the finger's world
 * position until release. Animation events are forwarded by name through SendMessage to OnIdle and
 * OnRandom. The Halloween setting changes tap behaviour, greets on Start and lets HidePanda
 * deactivate the panda.
 */
using UnityEngine;
using ZenvoRix;

public class PandaInFeedingScreen : MonoBehaviour
{
	#region private fields

	private Collider _collider;
	private DPRaycastReceiver touch;
	private Animator animator;
	private RoomCharacterHead headHelper;
	private bool allowFollow;
	private bool touching;
	private SoundPlayer soundPlayer;

	#endregion

	#region override funtions

	// Use this for initialization
	void Start ()
	{
		touch = GetComponent<DPRaycastReceiver> ();
		touch.OnTouch += HandleOnTouch;
		animator = GetComponentInChildren<Animator> ();
		soundPlayer = GetComponentInChildren<SoundPlayer> ();
		GetComponentInChildren<AnimalEventReceiver> ().OnAnimalAnimationEvent += HandleOnAnimalAnimationEvent;
		InitializeHeadHelper ();
		if(DPRemoteSettings.IsHalloweenEventEnabled) {
			HalloweenStartSayHi();
		}
	}

	void HandleOnAnimalAnimationEvent (string eventName)
	{
		SendMessage (eventName, SendMessageOptions.DontRequireReceiver);
	}
		
	/// <summary>
	/// This is the hold time before head tracking starts, reset to 0.5 on each finger-0 touch down.
	/// </summary>
	private float delay = 0.5f;
	// Update is called once per frame
	void Update ()
	{
		if (touching) {
			if (delay > 0f) {
				delay -= Time.deltaTime;
			} else {
				// The finger's screen position is converted to world space through the main
				// camera.
				headHelper.LookAt (Camera.main.ScreenToWorldPoint (DPInput.GetTouch (0).touchPosition));
			}
		}
	}

	#endregion

	#region private funtions

	void HandleOnTouch (DPRaycastHit touch)
	{
		PlayTouchAnimation ();
	}

	public void HalloweenStartSayHi()
	{
		PlaySound ("welcome");
	}

	private bool IsPlaying (string name)
	{
		return animator.GetCurrentAnimatorStateInfo (0).IsName (name);
	}

	public void PlayWelcomeAni ()
	{
		animator.CrossFade ("welcome", 0f);
		PlaySound ("welcome");
	}

	public void PlayRefuseAni ()
	{
		if (!IsPlaying ("DontEat")) {
			animator.Play ("DontEat");
			animator.SetBool ("random", false);
			PlaySound ("donteat");
		}
	}
		
	public void HidePanda()
	{
		if(DPRemoteSettings.IsHalloweenEventEnabled) {
			this.gameObject.SetActive(false);
		}
	}

	public void PlayGoodByeAni ()
	{
		headHelper.StopLookingAt ();
		// With allowFollow off, later touch events are ignored, so the head stays still through
		// the goodbye.
		allowFollow = false;
		touching = false;
		animator.Play ("byebye");
		PlaySound("byebye");
	}

	public Collider MyCollider {
		get {
			if (_collider == null) {
				_collider = GetComponent<Collider> ();
			}
			return _collider;
		}
	}

	private void PlayTouchAnimation ()
	{
		
		// During Halloween, a tap cross-fades to welcome from idle and returns early, skipping the
		// normal idletap.
		if (DPRemoteSettings.IsHalloweenEventEnabled) {
			var state = animator.GetCurrentAnimatorStateInfo (0);
			if (state.IsName ("idle")) {
				animator.CrossFade ("welcome", 0f);
				PlaySound ("idletap");
			}
			return;
		}
		if (animator.GetCurrentAnimatorStateInfo (0).IsName ("idle")) {
			animator.Play ("idletap");
			PlaySound ("idletap");
		}
	}

	private void InitializeHeadHelper ()
	{
		headHelper = GetComponentInChildren<RoomCharacterHead> ();
		allowFollow = true;
		DPTouchEventSender.Instance.OnTouchDown += HandleOnTouchDown;
		DPTouchEventSender.Instance.OnTouchUp += HandleOnTouchUp;
	}

	void OnDestroy ()
	{
		// Unsubscribing from the shared sender stops it from calling handlers on this destroyed
		// panda.
		if (DPTouchEventSender.Instance != null) {
			DPTouchEventSender.Instance.OnTouchDown -= HandleOnTouchDown;
			DPTouchEventSender.Instance.OnTouchUp -= HandleOnTouchUp;
		}
	}

	void HandleOnTouchUp (DPTouch touch)
	{
		// Only finger 0 drives the head; other fingers are ignored.
		if (allowFollow && touch.fingerId == 0) {
			touching = false;
			headHelper.StopLookingAt ();
		}
	}

	void HandleOnTouchDown (DPTouch touch)
	{
		if (allowFollow && touch.fingerId == 0) {
			touching = true;
			delay = 0.5f;
		}
	}

	void PlaySound (string soundName)
	{
		if (soundPlayer != null) {
			soundPlayer.Play (soundName);
		}
	}

	void OnIdle ()
	{
		// The odds match the factory animal's: about 25% for the random branch and 30% for an idle
		// sound.
		if (Random.Range (0f, 1f) < 0.25f) {
			animator.SetBool ("random", true);
		}
		if (Random.Range (0f, 1f) > 0.7f) {
			PlaySound ("idle");
		}
	}

	void OnRandom ()
	{
		animator.SetBool ("random", false);
		PlaySound ("idlerandom");

	}
	#endregion
}
