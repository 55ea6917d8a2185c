/*
 * Moves a sprinkle station on and off screen with tweens and handles a Winegum placed in it.
 * SetWinegum brings the plug in. When the plug reports it is on, the tubes slide in, the winegum
 * floats to a point where Update spins it, and an electric effect plays. A tube over the candy
 * starts its matching particle and adds sprinkles. The first sprinkling, or an already sprinkled
 * winegum, enables the transfer button; touching it marks the plug and tubes as machine-out.
 * MoveOutOfScreen tweens away, then resets every part at the standby point.
 */
using UnityEngine;
using DG.Tweening;

public class SprinkleMachine:CustomMachine
{

	private Transform thisTransform;
	[SerializeField]
	private Transform moveInScreenPoint;
	[SerializeField]
	private Transform moveOutScreenPoint;
	[SerializeField]
	private Transform standByPoint;
	[SerializeField]
	private Transform winegumFloatPoint;
	[SerializeField]
	private ParticleSystem[] sprinkleParticle;


	private TubeForShaper[] tubes;
	private Winegum usedWinegum;
	private ZenvoRix.DPDragOnPlane[] drags;
	private PlugHeadInSprinkle plug;

	private bool isWinegumInPosition = false;

	private ElectricParticleControl electricParticle;


	private bool isTubeGuideStart = false;
	private float tubeGuideStartTime;

	private TransferButton transferButton;
	private bool isTransferButtonEnabled = false;



	// Use this for initialization
	void Start ()
	{
		thisTransform = GetComponent<Transform> ();
		tubes = GetComponentsInChildren<TubeForShaper> ();
		foreach (var tube in tubes) {
			tube.OnTubeOnCandy += HandleOnTubeOnCandy;
			tube.OnTubeOutOfCandy += HandleOnTubeOutOfCandy;
			tube.OnTubeDragStart += HandleOnTubeDragStart;
		}

		drags = GetComponentsInChildren<ZenvoRix.DPDragOnPlane> ();

		plug = GetComponentInChildren<PlugHeadInSprinkle> ();
		plug.OnPlugOn += HandleOnPlugOn;

		electricParticle = GetComponentInChildren<ElectricParticleControl> ();

		transferButton = GetComponentInChildren<TransferButton> ();
		transferButton.TransferButtonTouched += HandleTransferButtonTouched;

     
	}

	void HandleTransferButtonTouched (TransferButton.ButtonType type)
	{
		plug.SetIsMachineOut ();
		for (int i=0;i<tubes.Length;i++) {
			tubes[i].SetIsMachienOut();
		}

	}

	void HandleOnTubeDragStart (TubeForShaper tube)
	{
		isTubeGuideStart = false;
	}


	void Update() {




		// The spin is a fixed 1 degree per axis per frame, so its speed depends on frame rate.
		if (usedWinegum != null && isWinegumInPosition) {
			usedWinegum.transform.Rotate(new Vector3(1,1,1));
		}

		// While the guide is active, a random tube shakes every 3 s; dragging any tube turns the
		// guide off.
		if(isTubeGuideStart && Time.time - tubeGuideStartTime > 3f){
			PlayRandomTubeAni();
			tubeGuideStartTime = Time.time;
		}

	}



	void HandleOnPlugOn ()
	{
		// Plug events are ignored when no winegum is loaded.
		if (usedWinegum != null) {

			EnabelTubesDrag(); 
			MoveWinegumToFloatPoint();
			electricParticle.Play();

		}

	}

	void HandleOnTubeOutOfCandy (TubeForShaper tube)
	{
		// sprinkleID indexes sprinkleParticle, so each tube's ID must be within that array.
		sprinkleParticle[tube.sprinkleID].Stop();
		usedWinegum.StopAddSprinkler();
	}


	void HandleOnTubeOnCandy (TubeForShaper tube)
	{
		sprinkleParticle [tube.sprinkleID].Play ();
		usedWinegum.StartAddSprinkler (tube.sprinkleID);
		usedWinegum.IsSprinkled = true;
		// The flag enables the button once per visit; MoveOutOfScreen clears it.
		if (!isTransferButtonEnabled) {
			transferButton.Enable();
			isTransferButtonEnabled = true;
		}
	}

	public void DisableRotating(){
		isWinegumInPosition = false;
	}



	//the machine appear, the start point is standByPoint
	public override void MoveInScreen(){

		thisTransform.DOMove (moveInScreenPoint.position, 2f).SetEase(Ease.OutExpo).OnComplete( () => {
			// base.MoveInScreen runs only after the 2 s tween finishes.
			base.MoveInScreen();
		});
	}

	public override void SetWinegum(Winegum winegum)
	{
		plug.MoveInWithAni ();
		usedWinegum = winegum;

		if (!isTransferButtonEnabled && winegum.IsSprinkled) {
			isTransferButtonEnabled = true;
			transferButton.Enable();
		}
	}

	//the machine move out off the screen
	public override void MoveOutOfScreen(){
		thisTransform.DOMove (moveOutScreenPoint.position, 0.8f).SetEase (Ease.InExpo).OnComplete (() =>{
			// All resets happen in OnComplete after the 0.8 s tween; the machine snaps back to
			// standby, ready for the next MoveInScreen.
			thisTransform.position = standByPoint.position;
			plug.Reset();
			usedWinegum = null;
			DisableTubesDrag();
			isTubeGuideStart = false;
			base.MoveOutOfScreen();
			electricParticle.Stop();
			

			transferButton.Disable();
			isTransferButtonEnabled = false;

			for (int i=0;i<tubes.Length;i++) {
				tubes[i].Reset();
			}


		});
	}



	void MoveWinegumToFloatPoint ()
	{
		// Gravity is turned off and the body made kinematic so physics does not fight the tween or
		// Update's rotation.
		usedWinegum.GetComponent<Rigidbody> ().useGravity = false;
		usedWinegum.GetComponent<Rigidbody> ().isKinematic = true;
		usedWinegum.transform.DOMove (winegumFloatPoint.position, 0.5f).SetEase (Ease.OutElastic).OnComplete (() => {
			isWinegumInPosition = true;
		});

	}

	void EnabelTubesDrag ()
	{
		isTubeGuideStart = true;
		// The guide clock starts 1.7 s in the future, so the first shake comes about 4.7 s after
		// plug-in. Tube i gets i × 0.3 (0, 0.3, 0.6 and so on) for its slide-in.
		tubeGuideStartTime = Time.time + 1.7f;
		for (int i=0;i<tubes.Length;i++) {
			tubes[i].SlideInFromTop(i*0.3f);
		}
	}

	void DisableTubesDrag ()
	{
		foreach (var item in tubes) {
			item.DisableDrag();
		}
	}

	void PlayRandomTubeAni(){
		tubes [Random.Range (0, tubes.Length)].PlayShakeAni ();
	}



}
