/*
 * Handles a drag-rotated pipe wheel. Each drag update compares the current angle with the last one
 * and plays the turn-on or turn-off sound. Crossing 135 degrees raises isPipeWheelOn once per
 * crossing. Reset and RotateBack return it to its start rotation.
 */
using UnityEngine;
using DG.Tweening;
using ZenvoRix;

public class WaterPipeWheel : MonoBehaviour {

	public delegate void PipeWheelHandler(bool isOn);
	public event PipeWheelHandler isPipeWheelOn;

	private Transform _transform;
	private Collider _collider;

	private DPDragRotate dragRotate;
	private bool isWheelOn = false;
	private Quaternion startRotation;
	private bool isCorkLocked = false;
	/// <summary>
	/// Angle from the previous drag update, used for direction.
	/// </summary>
	private float lastAngle;

	// Use this for initialization
	void Start () {
		dragRotate = GetComponent<DPDragRotate>();
		startRotation = MyTransform.rotation;
		if (dragRotate != null) {
			dragRotate.OnDragStart += HandleOnDragStart;
			dragRotate.OnDragStop+=HandleOnDragStop;
			dragRotate.OnDrag+=HandleOnDrag;
		}
	}

	void HandleOnDragStart (DPDragRotate dragRotate)
	{

	}

	void HandleOnDrag(DPDragRotate dragRotate)
	{
		float currentAngle = dragRotate.GetCurrentAngle();
		// A rise of more than 1 degree between updates counts as turning on. An angle at exactly
		// 135 keeps the current state.
		if (currentAngle - lastAngle > 1f && !WinegumScene.Instance.winegumSoundPlayer.IsSoundPlaying("WheelTurnOn")) {
			WinegumScene.Instance.winegumSoundPlayer.Play("WheelTurnOn");
		}
		if (currentAngle - lastAngle < -1f && !WinegumScene.Instance.winegumSoundPlayer.IsSoundPlaying("WheelTurnOff")) {
			WinegumScene.Instance.winegumSoundPlayer.Play("WheelTurnOff");
		}
		// From 130 to 137, the on sound plays and isPipeWheelOn(true) is raised once.
		if (!isWheelOn && currentAngle > 135f) {
			isWheelOn = true;
			if (isPipeWheelOn!=null)
			{
				isPipeWheelOn(true);
			}
		}

		if (isWheelOn && currentAngle < 135f) {
			isWheelOn = false;
			if (isPipeWheelOn != null) {
				isPipeWheelOn(false);
			}
		}
		lastAngle = currentAngle;
	}

	void HandleOnDragStop (DPDragRotate dragRotate)
	{

	}

	public void Enable()
	{
		MyCollider.enabled = true;
	}

	public void Reset()
	{
		dragRotate.enabled = true;
		dragRotate.Reset();
		isWheelOn = false;
		isCorkLocked = false;
		MyCollider.enabled = false;
		// Listeners are told the pipe is off even if it already was.
		if (isPipeWheelOn!=null)
		{
			isPipeWheelOn(false);
		}
	}

	public void DisableDragRotate()
	{
		dragRotate.enabled = false;
		MyCollider.enabled = false;
	}


	public Transform MyTransform
	{
		get{
			if (_transform == null) {
				_transform = GetComponent<Transform>();
			}
			return _transform;
		}
	}

	public Collider MyCollider
	{
		get{
			if (_collider == null) {
				_collider = GetComponent<Collider>();
			}
			return _collider;
		}
	}

	public void RotateBack()
	{
		dragRotate.enabled = false;
		MyCollider.enabled = false;
		// FastBeyond360 takes the shortest path back to the stored rotation over 0.8s, with
		// dragging and touch off.
		MyTransform.DORotate(startRotation.eulerAngles, 0.8f, RotateMode.FastBeyond360);
	}

}
