/*
 * Turns a touch on the linked receiver into a paddle swing. The first finger to touch tweens the
 * transform to the target rotation. Lifting that finger, or hitting a rigidbody, tweens it back to
 * the start local rotation. A hit pushes only while a finger is held and the swing is armed, and
 * it clears the finger, so each swing gives at most one impulse.
 */
using UnityEngine;
using DG.Tweening;
using ZenvoRix;

public class ChewinggumFlipper : MonoBehaviour 
{
	[SerializeField] private float power = 50f;
	[SerializeField] private float moveSpeed;
	[SerializeField] private Transform targetRotation;
	[SerializeField] private Transform pushDirection;
	[SerializeField] private DPRaycastReceiver button;
	private Vector3 startRotation;
	/// <summary>
	/// Finger that currently holds the flipper; null means free, so other fingers are ignored until
	/// this one lifts.
	/// </summary>
	private int? touchID;
	private Transform _transform;
	/// <summary>
	/// Set by Rotate and cleared by GoBack, so contact during the return swing applies no force.
	/// </summary>
	private bool canHit;

	private void Awake()
	{
		button.OnTouch += OnTouch;
		DPTouchEventSender.Instance.OnTouchUp += OnTouchRelease;
		_transform = GetComponent<Transform>();
		startRotation = _transform.localRotation.eulerAngles;
	}

	private void OnDestroy()
	{
		button.OnTouch -= OnTouch;
		if(DPTouchEventSender.Instance)
		{
			DPTouchEventSender.Instance.OnTouchUp -= OnTouchRelease;
		}
	}

	private void OnTouch(DPRaycastHit rayHit)
	{
		if(!touchID.HasValue)
		{
			touchID = rayHit.touch.fingerId;
			Rotate();
		}
	}
	
	private void OnTouchRelease(DPTouch touch)
	{
		if(touchID.HasValue && touch.fingerId == touchID.Value)
		{
			touchID = null;
			GoBack();
		}
	}

	private void Rotate()
	{
		// Kills any running tween first, so a swing started mid-return doesn't fight the return
		// tween.
		_transform.DOKill();
		canHit = true;
		_transform.DORotate(targetRotation.rotation.eulerAngles, moveSpeed);
		ChewinggumSounds.Play("PedalMove");
	}

	private void GoBack()
	{
		_transform.DOKill();
		canHit = false;
		_transform.DOLocalRotate(startRotation, moveSpeed);
	}

	private void OnCollisionStay(Collision collision)
	{
		if(touchID.HasValue && canHit)
		{
			touchID = null;
			GoBack();
			// Points from the hit body toward pushDirection and is normalised, so the impulse is
			// always power long; power 50 gives magnitude 50 at any distance.
			Vector3 force = (pushDirection.position - collision.rigidbody.position).normalized * power;
			Debug.DrawRay(collision.rigidbody.position, force, Color.magenta, 10);
			collision.rigidbody.AddForce(force, ForceMode.Impulse);
		}
	}
}
