/*
 * Drives a feeding animal's Animator, sounds, effects and head tracking. Feeding goes
 * PlayHoldCandyAni, then PlayStartEatingAni, which disables the collider and stores the reaction.
 * Update then waits for the Animator to return to wait_idle, which finishes eating, re-enables the
 * collider and raises OnEatFinished. Animation events arrive through AnimalEventReceiver and are
 * sent by name to the private handlers below, which read the stored reaction for sounds and
 * effects. Basket completion is flagged from outside and raised as an event on the next Update.
 */
using DG.Tweening;
using ZenvoRix;
using System;
using UnityEngine;

public class CandyFactoryAnimal : MonoBehaviour {
	public delegate void AnimalEvent (CandyFactoryAnimal animal);
	public event AnimalEvent OnEatFinished;
	public event AnimalEvent OnGetCandyIntoBasket;
	private Animator animator;

	/// <summary>
	/// This flag stops repeat calls from restarting the hold animation; StopHoldCandyAni and
	/// PlayStartEatingAni clear it.
	/// </summary>
	private bool isPlayHoldCandyAni;
	private bool isEatingStart = false;
	public bool IsEating {
		get {
			return isEatingStart;
		}
	}

	/// <summary>
	/// It is set from outside, and Update turns it into one OnGetCandyIntoBasket call, then clears
	/// it.
	/// </summary>
	private bool isGetCandyIntoBasketFinish;
	public bool IsGetCandyIntoBasketFinish {
		set {
			isGetCandyIntoBasketFinish = value;
		}
	}

	/// <summary>
	/// The Animator is fetched in Awake, so it is ready before this object's Start runs.
	/// </summary>
	void Awake () {
		animator = GetComponentInChildren<Animator> ();

	}


	// Use this for initialization
	void Start () {
		InitializeHead ();
		effectHelper = GetComponentInChildren<AnimalEatEffectHelper> ();
		soundPlayer = GetComponentInChildren<SoundPlayer> ();
		// This touch subscription is removed again in EnterRoom and SayByeAndRunAway.
		GetComponent<DPRaycastReceiver> ().OnTouch += PlayTouchedAni;
		InitializeEventHelper ();
	}

	void Update () {
		if (isEatingStart) {
			// Eating counts as over once the layer-0 state is back in wait_idle, which is polled
			// every frame.
			if (animator.GetCurrentAnimatorStateInfo (0).IsName ("wait_idle")) {
				EatCandyFinish ();
			}
		}
		if (isGetCandyIntoBasketFinish) {
			GetCandyIntoBasketFinish ();
		}
		if (headHelper != null) {
			headHelper.DoUpdate ();
		}

		// soundDelay counts down below zero; mouth sounds play only while it is negative, and
		// playing one resets it to 1.5 to 3 seconds.
		if (soundDelay >= 0f) {
			soundDelay -= Time.deltaTime;
		}
	}
		
	public void EnterRoom () {
		GetComponent<DPRaycastReceiver> ().OnTouch -= PlayTouchedAni;
		animator.CrossFade ("run", 0.1f);
	}

	public void RunToWindow () {
		animator.SetTrigger ("RunToWindow");
		ResultScreenScene.Instance.ResultSceneSoundPlayer.Play ("S_FootStep");
	}

	public void ChangeToIdleState () {
		animator.CrossFade ("wait_idle", 0.3f);
		ResultScreenScene.Instance.ResultSceneSoundPlayer.Stop ("S_FootStep");
	}

	private void EatCandyFinish () {
		MyCollider.enabled = true;
		isEatingStart = false;
		if (effectHelper != null) {
			effectHelper.ChangeTongueTexture ();
			effectHelper.ChangeHeadTexture ();
		}
		// Head following resumes only if the head helper still reports a remaining candy.
		if (headHelper.GetRemainingCandy () != null) {
			StartFollowFinger ();
		}
		if (OnEatFinished != null) {
			OnEatFinished (this);
		}
		if (DPRemoteSettings.IsHalloweenEventEnabled) {
			PlaySound ("scare");
		}
	}

	public void GetCandyIntoBasketFinish () {
		isGetCandyIntoBasketFinish = false;
		if (OnGetCandyIntoBasket != null) {
			OnGetCandyIntoBasket (this);
		}
		if (DPRemoteSettings.IsHalloweenEventEnabled) {
			PlaySound ("thankful");
		}

	}

	/// <summary>
	/// SetRunOutSettings fills these before SayByeAndRunAway, and RunOut reads them.
	/// </summary>
	private Vector3 runOutPosition;
	private float runOutDelay;
	public void SetRunOutSettings (Vector3 position, float delay) {
		runOutPosition = position;
		runOutDelay = delay;
	}

	private SoundPlayer soundPlayer = null;
	private float soundDelay = 0f;
	private void PlaySound (string soundName) {
		if (soundPlayer != null) {
			soundPlayer.Play (soundName);
		}
	}

	private bool IsPlaying (string name) {
		return animator.GetCurrentAnimatorStateInfo (0).IsName (name);
	}

	private void PlayTouchedAni (DPRaycastHit hit) {
		// Taps are ignored while eating or while the tap animation is already playing; an accepted
		// tap also pauses head following.
		if (isEatingStart || IsPlaying ("wait_idletap")) {
			return;
		}
		animator.Play ("wait_idletap");
		PlaySound ("idletap");
		if (followFinger && headHelper.IsFollowing) {
			headHelper.StopFollow ();
		}
	}

	public void PlayCandyFlyBasket () {
		animator.Play ("wait_idletap");
		PlaySound ("idletap");
		ResultScreenScene.Instance.ResultSceneSoundPlayer.Play ("BucketImpact");
	}


	public void PlayHoldCandyAni () {
		if (isPlayHoldCandyAni) {
			return;
		}
		animator.Play ("wait_openmouth_open");
		// This throttles the sound: after one plays, further calls within the next 1.5 to 3
		// seconds open the mouth silently.
		if (soundDelay < 0f) {
			PlaySound ("mouthopen");
			soundDelay = UnityEngine.Random.Range(1.5f, 3f);
		}
		isPlayHoldCandyAni = true;
	}

	public void StopHoldCandyAni () {
		if (!isPlayHoldCandyAni) {
			return;
		}
		animator.SetTrigger ("CancelFeed");
		isPlayHoldCandyAni = false;
	}

	public void PlayStartEatingAni (EatReaction eatReaction, Color color) {
		MyCollider.enabled = false;
		candyColor = color;
		// Colors with alpha under 0.1 are stored with alpha 1 for the later bubble effect.
		if (candyColor.a < 0.1f) {
			candyColor.a = 1f;
		}
		// These integers select the Animator's eating branch; EatReactionHelper produces types 0
		// to 3 and tastes 0 to 3.
		animator.SetInteger ("CandyType", eatReaction.candyType);
		animator.SetInteger ("Taste", eatReaction.taste);
		animator.Play ("wait_openmouth_close");
		PlaySound ("mouthclose");
		isEatingStart = true;
		isPlayHoldCandyAni = false;
		this.eatReaction = eatReaction;
		effectHelper.ChangeTongueTexture (color);
		StopFollowFinger ();
	}

	private Collider _collider = null;
	public Collider MyCollider {
		get {
			if (_collider == null) {
				_collider = GetComponent<Collider> ();
			}
			return _collider;
		}
	}

	public void SayByeAndRunAway () {
		GetComponent<DPRaycastReceiver> ().OnTouch -= PlayTouchedAni;
		animator.CrossFade ("run", 0.1f);
		PlaySound ("byebye");
		float firstDelay = 1.5f;
		// The run-out starts 1.5 seconds plus the per-animal delay after the goodbye, so a delay
		// of 0.5 gives 2 seconds.
		Invoke ("RunOut", firstDelay + runOutDelay);
	}

	private void RunOut () {
		transform.DOMove (runOutPosition, 2.5f).SetEase (Ease.InQuad);
	}


	#region afterAni Events

	private void InitializeEventHelper () {
		AnimalEventReceiver helper = GetComponentInChildren<AnimalEventReceiver> ();
		if (helper != null) {
			helper.OnAnimalAnimationEvent += OnAnimationEvent;
		}
	}

	/// <summary>
	/// Each event name must match a method on this GameObject, such as OnIdle or OnChew; names with
	/// no match are ignored.
	/// </summary>
	public void OnAnimationEvent (string eventName) {
		SendMessage (eventName, SendMessageOptions.DontRequireReceiver);
	}

	private void ScaryTaste () {
		PlaySound ("scare");
	}
	#endregion
	#region idle mouth

	private void OnMouthIdle () {
		if (soundDelay < 0f) {
			PlaySound ("mouthidle");
			soundDelay = UnityEngine.Random.Range(1.5f, 3f);
		}
	}
	#endregion

	#region idle
	private void OnIdle () {
		// There are two separate draws: about a 25% chance of the random idle branch and about a
		// 30% chance of an idle sound.
		if (UnityEngine.Random.Range (0f, 1f) < 0.25f) {
			animator.SetBool ("Random", true);
		}
		if (UnityEngine.Random.Range (0f, 1f) > 0.7f) {
			PlaySound ("idle");
		}
		// Taps and random idles pause head following, and it resumes here on the next idle.
		if (followFinger && !headHelper.IsFollowing) {
			headHelper.StartFollow ();
		}
	}

	private void OnRandom () {
		animator.SetBool ("Random", false);
		PlaySound ("idlerandom");
		if (followFinger && headHelper.IsFollowing) {
			headHelper.StopFollow ();
		}
	}

	#endregion
	#region chewing gum

	private void OnEatChewinggum () {
		string soundName = string.Empty;
		// Types 0 and 1 are both chewing gum. Type 0 plays the pop sound with a 2-second bubble
		// delay, and type 1 plays success with 0.8 seconds.
		if (eatReaction.candyType == 0) {
			soundName = "chewinggumpop";
		} else {
			soundName = "chewinggumsuccess";
		}
		PlaySound (soundName);
	}


	private void ShowChewinggumBubble () {
		if (effectHelper != null) {			
			float delay = 0.8f;
			if (eatReaction.candyType == 0) {
				delay = 2.0f;
			}
			effectHelper.ShowChewinggumBubble (candyColor, delay);
		}
	}
	#endregion

	#region chocolate
	private void OnEatChocolate () {
		PlaySound ("chocolate");
	}
	#endregion

	#region winegum
	private void OnEatWinegum () {
		PlaySound ("winegum");
	}
	#endregion

	#region effect

	private void BubbleExplode () {
		if (effectHelper != null) {
			effectHelper.ShowBubbleExplode ();
		}
		ResultScreenScene.Instance.ResultSceneSoundPlayer.Play ("chewinggumpop");
	}

	private void OnChew () {
		// Type 2 is chocolate.
		if (eatReaction.candyType == 2 && effectHelper != null) {
			effectHelper.PlayChocolateSprinkle ();
		}
		PlaySound ("chew");
	}
	private void OnChewFinish () {
		string mouthSoundName = string.Empty;
		string eyeSoundName = string.Empty;

		// The taste index maps 0 to frosty, 1 to sour, 2 to spicy and 3 to sweet; any other value
		// leaves both names empty.
		switch (eatReaction.taste) {
		case 0:
			mouthSoundName = "frosty";
			eyeSoundName = "resultfrosty";
			break;
		case 1:
			mouthSoundName = "sour";
			eyeSoundName = "resultsour";
			break;
		case 2:
			mouthSoundName = "spicy";
			eyeSoundName = "resultspicy";
			break;
		case 3:
			mouthSoundName = "sweet";
			eyeSoundName = "resultsweet";
			break;
		}
		PlaySound (mouthSoundName);
		ResultScreenScene.Instance.ResultSceneSoundPlayer.Play (eyeSoundName);
	}

	private void OnSweet () {
		if (effectHelper != null) {
			effectHelper.PlaySweetEffect ();
		}
	}

	private void OnSpicy () {
		if (effectHelper != null) {
			effectHelper.PlaySpicyEffect ();
		}
	}

	private void OnSour () {
		if (effectHelper != null) {
			effectHelper.PlaySourEffect ();
		}
	}

	private void OnFrosty () {
		if (effectHelper != null) {
			effectHelper.PlayFrostyEffect ();
		}
	}

	#endregion
	#region finger control head
	/// <summary>
	/// followFinger lets later idle events restart head tracking.
	/// </summary>
	public void StartFollowFinger () {
		followFinger = true;
		headHelper.StartFollow ();
	}

	public void StopFollowFinger () {
		followFinger = false;
		headHelper.StopFollow ();
	}

	#endregion

	#region initializeHead

	private AnimalHeadControlHelper headHelper;
	private EatReaction eatReaction;
	private bool followFinger;
	private AnimalEatEffectHelper effectHelper;
	private Color candyColor;

	/// <summary>
	/// Every RoomCharacterHead under this animal goes into one shared helper.
	/// </summary>
	private void InitializeHead () {
		RoomCharacterHead[] heads = GetComponentsInChildren<RoomCharacterHead> ();
		headHelper = new AnimalHeadControlHelper (heads);
	}
	private void OnDestroy () {
		// The helper's events are unhooked when the animal is destroyed.
		headHelper.ClearEvent ();
	}
	#endregion
}
