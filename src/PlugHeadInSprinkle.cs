/*
 * Drives a plug that the player drags from a shelf into a socket. Start records the shelf pose and
 * subscribes to the drag and touch events. During a drag, each touch casts a ray against plugSet.
 * A hit ends the drag, tweens the plug to playAniStartPoint and plays the insert animation, and
 * PlayPlugOnEffect then starts the effects and sounds and raises OnPlugOn. SetIsMachineOut makes
 * pending tween callbacks skip their steps, and Reset puts the plug back on the shelf.
 */
using UnityEngine;
using ZenvoRix;
using DG.Tweening;

public class PlugHeadInSprinkle : MonoBehaviour {

	public delegate void PlugEvent();
	public event PlugEvent OnPlugOn;

	[SerializeField] Collider plugSet;
	[SerializeField] Transform circleEffectsControl;
	[SerializeField] Transform playAniStartPoint;
	[SerializeField] ParticleSystem socketParticleBeforePlugOn;
	[SerializeField] ParticleSystem socketParticleAfterPlugOn;
	[SerializeField] Transform plugInPoint;

	Transform thisTransform;
	Collider thisCollider;
	DPDragOnPlane drag;
	DPRaycastReceiver touch;
	ParticleSystem[] circleEffects;
	Vector3 startPositionOnShelf;
	Quaternion startRotationOnShelf;
	Animator animator;
	Collider _collider;

	bool isMachineOut = false;

	void Start () {

		thisTransform = GetComponent<Transform>();
		startPositionOnShelf = thisTransform.position;
		startRotationOnShelf = thisTransform.rotation;

		drag = GetComponent<DPDragOnPlane>();
		drag.OnDragStart += HandleOnDragStart;
		drag.OnDragStop += HandleOnDragStop;
		drag.OnDragStopByScript += HandleOnDragStopByScript;

		touch = GetComponent<DPRaycastReceiver>();
		touch.OnTouching += HandleOnTouching;

		animator = GetComponentInChildren<Animator>();
	}
	
	/// <summary>
	/// Runs when the drag is ended from code. DOKill(true) completes any running tween at once, so
	/// its OnComplete callback runs now rather than later.
	/// </summary>
	void HandleOnDragStopByScript (DPDrag drag)
	{
		drag.enabled = false;
		MyCollider.enabled = false;
		thisTransform.DOKill(true);
	}

	void HandleOnDragStart (DPDrag drag)
	{
		animator.Play("PlugStatic");
		socketParticleBeforePlugOn.Play();
		WinegumScene.Instance.winegumSoundPlayer.Play("ElectricSpark");
		WinegumScene.Instance.winegumSoundPlayer.Play("PlugSelect");
	}

	/// <summary>
	/// A touch counts only when its ray hits plugSet, so the plug moves into the socket on the
	/// first touch that lands over it.
	/// </summary>
	void HandleOnTouching (DPRaycastHit touch)
	{
		if(isOnDragDetector()){
			MoveToPlugSet();
		}
	}

	void HandleOnDragStop (DPDrag drag)
	{
		socketParticleBeforePlugOn.Stop();
		WinegumScene.Instance.winegumSoundPlayer.Stop("ElectricSpark", -1f);
	}

	/// <summary>
	/// After the 2 s move, drag and shake are turned on only if the machine has not been marked out
	/// while the tween ran.
	/// </summary>
	public void MoveInWithAni(){
		thisTransform.DOMove(plugInPoint.position, 2f).SetEase(Ease.OutCubic).OnComplete(
			() => {
				if(!isMachineOut){
					Enable();
					animator.Play("PlugShake");
				}
			}
		);
	}

	/// <summary>
	/// Setting the flag before DOKill(true) matters: the completed callbacks see isMachineOut and
	/// skip their steps. CancelInvoke drops a pending PlayPlugOnEffect.
	/// </summary>
	public void SetIsMachineOut(){
		isMachineOut = true;
		thisTransform.DOKill(true);
		this.CancelInvoke();
	}

	public void Enable(){
		drag.RefreshDragPlane();
		drag.enabled = true;
		drag.Enable();
		MyCollider.enabled = true;
	}

	/// <summary>
	/// circleEffects stays null until PlayCircleEffect first runs, so it is only stopped when it
	/// has been filled.
	/// </summary>
	public void Reset(){
		drag.enabled = false;
		isMachineOut = false;
		animator.Play("PlugStatic");
		thisTransform.position = startPositionOnShelf;
		thisTransform.rotation = startRotationOnShelf;

		WinegumScene.Instance.winegumSoundPlayer.Stop("ElectricEffectLoop", 0.2f);

		if(circleEffects != null){
			foreach(ParticleSystem p in circleEffects){
				p.Stop();
			}
		}
	}

	/// <summary>
	/// Fetches the collider on first use, so handlers that may run before Start can still reach it.
	/// </summary>
	public Collider MyCollider{
		get{
			if(_collider == null){
				_collider = GetComponent<Collider>();
			}
			return _collider;
		}
	}
	
	/// <summary>
	/// True only while a touch is active and the ray from its screen position hits plugSet within
	/// 200 units. Collider.Raycast tests that one collider and ignores everything else.
	/// </summary>
	bool isOnDragDetector(){
		
		if(drag.currentTouch != null){
			Ray ray = Camera.main.ScreenPointToRay(drag.currentTouch.touchPosition);
			RaycastHit hit;
			
			if(plugSet.Raycast(ray, out hit, 200f)){
				return true;
			}
			
		}
		
		return false;
	}
	
	/// <summary>
	/// The drag stops before the collider and drag are turned off. After the 0.4 s move, the insert
	/// animation runs and PlayPlugOnEffect is called 1.167 s later, unless the machine is out.
	/// </summary>
	void MoveToPlugSet(){
		drag.StopDragging();
		socketParticleBeforePlugOn.Stop();
		MyCollider.enabled = false;
		drag.enabled = false;
		thisTransform.DOMove(playAniStartPoint.transform.position, 0.4f).OnComplete(
			() => {
				WinegumScene.Instance.winegumSoundPlayer.Stop("ElectricSpark", -1f);
				if(!isMachineOut){
					animator.Play("insert");
					Invoke("PlayPlugOnEffect", 1.167f);
				}
			}
		);
	}
	
	/// <summary>
	/// Called through Invoke by its name string, so renaming it breaks MoveToPlugSet.
	/// </summary>
	void PlayPlugOnEffect(){

		WinegumScene.Instance.winegumSoundPlayer.Play("PlugOn");
		PlayCircleEffect();
		WinegumScene.Instance.winegumSoundPlayer.Play("ElectricEffectLoop");
		socketParticleAfterPlugOn.Play();
		if(OnPlugOn != null){
			OnPlugOn();
		}
	}
	
	/// <summary>
	/// The child particle systems are gathered on the first call and reused after that.
	/// </summary>
	void PlayCircleEffect(){
		if(circleEffects == null){
			circleEffects = circleEffectsControl.GetComponentsInChildren<ParticleSystem>();
		}
		foreach(ParticleSystem p in circleEffects){
			p.Play();
		}
	}
}
