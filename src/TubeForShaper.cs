/*
 * Controls a sprinkle tube that is dragged from a shelf over the candy. Start subscribes to the
 * touch and drag events, turns drag off and records the start pose. During a drag, each touch
 * casts a ray against TableDetector. A hit tilts the tube, starts the pour and raises
 * OnTubeOnCandy, and moving off the candy rotates it back and raises OnTubeOutOfCandy. Releasing
 * the tube returns it to the shelf, and isMachineOut stops the completion callbacks from turning
 * drag back on after the machine has left.
 */
using UnityEngine;
using ZenvoRix;
using DG.Tweening;

public class TubeForShaper : MonoBehaviour {

	public delegate void TubeEvent(TubeForShaper tube);
	public event TubeEvent OnTubeOnCandy;
	public event TubeEvent OnTubeOutOfCandy;
	public event TubeEvent OnTubeDragStart;

	public int sprinkleID;

	[SerializeField] Collider TableDetector;
	[SerializeField] Animator ShakeAni;
	[SerializeField] ParticleSystem pourParticle;
	DPRaycastReceiver touch;
	DPDragOnPlane drag;
	Transform thisTransform;
	Collider thisCollider;

	Vector3 startPosition;
	/// <summary>
	/// Kept as Euler angles so that RotateBack and Reset can pass the angles straight through.
	/// </summary>
	Vector3 startRotation;

	/// <summary>
	/// True from the start of the tilt until the tube rotates back. It guards the pour particle and
	/// the paired on/out events.
	/// </summary>
	bool isRotated = false;
	bool isMachineOut = false;

	void Start () {
		touch = GetComponent<DPRaycastReceiver>();
		touch.OnTouching += HandleOnTouching;

		drag = GetComponent<DPDragOnPlane>();
		drag.OnDragStart += HandleOnDragStart;
		drag.OnDragStop += HandleOnDragStop;
		drag.OnDragStopByScript += HandleOnDragStopByScript;

		thisTransform = GetComponent<Transform>();

		thisCollider = GetComponent<Collider>();
	
		DisableDrag();

		// Both this and SlideInFromTop pass 0.5 to CopyChangeY, so the shelf position and the
		// slide-in target use the same height value.
		startPosition = thisTransform.localPosition.CopyChangeY(0.5f);
		startRotation = thisTransform.localRotation.eulerAngles;
	}

	void HandleOnDragStart (DPDrag drag)
	{
		WinegumScene.Instance.winegumSoundPlayer.Play("SprinkleTubeSelect");

		if(OnTubeDragStart != null){
			OnTubeDragStart(this);
		}
	}

	void HandleOnTouching (DPRaycastHit touch)
	{
		if (drag.currentTouch != null) {

			if (IsTubeOnCandy ()) {
				if (!isRotated) {
					isRotated = true;
					WinegumScene.Instance.winegumSoundPlayer.Play("SprinkleRotate");
					// The tilt takes 0.3 s. If RotateBack cleared isRotated during that time, the
					// callback skips the pour and OnTubeOnCandy.
					transform.DOLocalRotate (new Vector3 (-45f, 0f, -45f), 0.3f, RotateMode.Fast).OnComplete (
						() => {
							if (isRotated) {
									PlayPourParticle ();
									if (OnTubeOnCandy != null) {
											OnTubeOnCandy (this);
									}
							}
						}
					);
				}
			} else {
				RotateBack ();
			}
		}
	}

	/// <summary>
	/// DOKill(true) completes any tilt in progress first, so its pour and OnTubeOnCandy may fire.
	/// The block below then stops the particle and raises OnTubeOutOfCandy, keeping the events
	/// paired.
	/// </summary>
	void HandleOnDragStopByScript (DPDrag drag)
	{

		drag.enabled = false;
		thisCollider.enabled = false;
		thisTransform.DOKill(true);

		if(isRotated){
			StopPourParticle();
			isRotated = false;
			if(OnTubeOutOfCandy != null){
				OnTubeOutOfCandy(this);
			}
		}
	}

	void HandleOnDragStop (DPDrag drag)
	{
		
		MoveBackToShelf ();
	}

	/// <summary>
	/// DOKill(true) completes running tweens now, and their callbacks see isMachineOut and leave
	/// drag off.
	/// </summary>
	public void SetIsMachienOut(){
		isMachineOut = true;
		thisTransform.DOKill(true);
	}

	/// <summary>
	/// The tube is placed at Y 5.5 with drag off, ready for SlideInFromTop to move it down and turn
	/// drag on.
	/// </summary>
	public void Reset(){
		isMachineOut = false;
		drag.enabled = false;
		drag.Disable();
		thisCollider.enabled = true;

		thisTransform.localPosition = startPosition.CopyChangeY(5.5f);
		thisTransform.localRotation = Quaternion.Euler(startRotation);
	}

	public void EnableDrag(){
		drag.RefreshDragPlane();
		drag.enabled = true;
		drag.Enable();
		thisCollider.enabled = true;
	}

	public void DisableDrag(){
		drag.enabled = false;
		thisCollider.enabled = false;
	}

	/// <summary>
	/// The slide waits delayTime, then moves to Y 0.5 over 1 s. Drag is enabled only if the machine
	/// is not out by then.
	/// </summary>
	public void SlideInFromTop(float delayTime){
		thisTransform.DOLocalMove(thisTransform.localPosition.CopyChangeY(0.5f), 1f).SetDelay(delayTime).OnComplete(
				() => {
					if(!isMachineOut)
						EnableDrag();
				}
			);
	}

	/// <summary>
	/// The caller must ensure drag.currentTouch is not null. HandleOnTouching checks this before
	/// calling.
	/// </summary>
	bool IsTubeOnCandy(){
		
		Ray ray = Camera.main.ScreenPointToRay(drag.currentTouch.touchPosition);
		RaycastHit hit;

		if(TableDetector.enabled && TableDetector.Raycast(ray, out hit, 200f))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Does nothing unless the tube is tilted. The pour stops and OnTubeOutOfCandy fires right
	/// away, without waiting for the 0.3 s rotation.
	/// </summary>
	void RotateBack(){
		if(isRotated){
			StopPourParticle();
			isRotated = false;
			transform.DOLocalRotate(startRotation, 0.3f, RotateMode.Fast).OnComplete(
				() => {
				
				}
			);
			if(OnTubeOutOfCandy != null){
				OnTubeOutOfCandy(this);
			}
		}

	}

	/// <summary>
	/// Drag and the collider stay off during the 0.2 s return so the tube cannot be grabbed
	/// mid-move. They come back on only if the machine has not gone out.
	/// </summary>
	void MoveBackToShelf(){

		WinegumScene.Instance.winegumSoundPlayer.Play("SprinkleTubePutBack");

		drag.enabled = false;
		thisCollider.enabled = false;

		thisTransform.DOLocalMove(startPosition, 0.2f).OnComplete(
			() => {
				if(!isMachineOut){
					drag.enabled = true;
					thisCollider.enabled = true;
				}
			}
		);

		if(isRotated){
			RotateBack();
		}
	}

	public void PlayShakeAni(){
		ShakeAni.SetTrigger("Shake");
	}

	/// <summary>
	/// The particle's GameObject is activated before Play, because a system on an inactive object
	/// does not play.
	/// </summary>
	void PlayPourParticle(){
		pourParticle.gameObject.SetActive(true);
		pourParticle.Play();
	}

	void StopPourParticle(){
		pourParticle.gameObject.SetActive(false);
		pourParticle.Stop();
	}
}
