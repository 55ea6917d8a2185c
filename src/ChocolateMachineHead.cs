/*
 * Base class for the swappable heads on a draggable machine arm. Initialise subscribes to the
 * arm's customise, follow-touch and drag-end events, sets up the tool container and starts
 * disabled. Enable and Disable scale the head in or out and switch its tools. During a drag,
 * OnFollowTouch checks whether the head is inside the arm's interaction bounds, may override the
 * head's visual rotation, and calls the OnDragging hook. On customise, a ready head with an action
 * subscriber raycasts onto the chocolate and raises OnPerformAction with the hit point and texture
 * coordinate; otherwise the arm moves back.
 */
using System;
using DG.Tweening;
using UnityEngine;

public abstract class ChocolateMachineHead : MonoBehaviour
{
	protected delegate void CustomisationHandler(Vector3 position, Vector2 textCoord);

	[SerializeField]
	protected ChocolateUtilsContainer utils;

	protected ChocolateMachineArm machineArm;

	protected Transform head;

	protected ChocolateCustomizationManager chocolateCustomizationHolder;

	[SerializeField]
	private bool rotateHeadTowardsChocolate;

	[SerializeField]
	private bool alignHeadWithCamera;

	[SerializeField]
	private bool lookDown;

	[SerializeField]
	private Transform customInteractionPoint;

	[SerializeField]
	private bool useDirectionOfCustomInteracitonPoint;

	[SerializeField]
	protected LayerMask chocolateMask;

	private Transform cameraTransform;

	private Transform _transform;

	public bool isEnabled;

	private bool isBusy;

	protected bool isReady;

	protected bool isInChocolateRange;

	[SerializeField]
	protected float workTime = 3f;

	/// <summary>
	/// Remaining reschedules for the splash chain; StopDripping resets it to 10.
	/// </summary>
	private int numberOfSplashes = 10;

	protected event CustomisationHandler OnPerformAction;

	public Transform MyTransform
	{
		get
		{
			if (_transform == null)
			{
				_transform = GetComponent<Transform>();
			}
			return _transform;
		}
	}

	public void Initialise(ChocolateMachineArm _machineArm, Transform headTransform)
	{
		machineArm = _machineArm;
		head = headTransform;
		machineArm.OnCustomise += OnCustomise;
		machineArm.OnFollowTouch += OnFollowTouch;
		machineArm.OnDragEnd += OnDragEnd;
		// Needs a camera tagged main when Initialise runs.
		cameraTransform = Camera.main.transform;
		utils.Initialise(machineArm, this);
		// Starts at zero scale with its tools off until the manager enables it.
		Disable();
	}

	private void OnDestroy()
	{
		machineArm.OnCustomise -= OnCustomise;
		machineArm.OnFollowTouch -= OnFollowTouch;
		machineArm.OnDragEnd -= OnDragEnd;
	}

	protected virtual void OnDragEnd()
	{
	}

	protected virtual void OnCustomise()
	{
		if (!isEnabled)
		{
			return;
		}
		if (isReady)
		{
			if (this.OnPerformAction != null)
			{
				DoWork();
			}
			else
			{
				MoveBack();
			}
		}
		else
		{
			MoveBack();
		}
	}

	private void OnFollowTouch(ref Vector3 newHeadPosition, ref Quaternion? newHeadVisualRotation)
	{
		if (isEnabled)
		{
			Vector3 position = machineArm.GetChocolate().MyTransform.position;
			// Checks the proposed head position, not the current one.
			if (machineArm.GetInteractionBounds().Contains(newHeadPosition))
			{
				machineArm.EnteredInteractionRange();
				isInChocolateRange = true;
			}
			else
			{
				isInChocolateRange = false;
			}
			if (isReady && isInChocolateRange)
			{
				// If more than one flag is set, the first in this order wins.
				if (rotateHeadTowardsChocolate)
				{
					newHeadVisualRotation = Quaternion.LookRotation(position - head.position);
				}
				else if (alignHeadWithCamera)
				{
					// Pitch only: the angle between the camera's down direction and the line from
					// the camera to the head.
					newHeadVisualRotation = Quaternion.Euler(Vector3.right * Vector3.Angle(-cameraTransform.up, head.transform.position - cameraTransform.position));
				}
				else if (lookDown)
				{
					newHeadVisualRotation = Quaternion.Euler(Vector3.right * 90f);
				}
			}
			OnDragging();
		}
	}

	protected virtual void OnDragging()
	{
	}

	public virtual void Enable()
	{
		isEnabled = true;
		utils.Enable();
		MyTransform.DOScale(Vector3.one, 0.3f);
		// Fetched again on each Enable, so the arm must already hold a chocolate.
		chocolateCustomizationHolder = machineArm.GetChocolate().GetCustomizationManager();
	}

	public virtual void Disable()
	{
		isEnabled = false;
		utils.Disable();
		MyTransform.DOScale(Vector3.zero, 0.3f);
		StopDripping();
	}

	private void DoWork()
	{
		Ray ray = default(Ray);
		if (customInteractionPoint)
		{
			ray.origin = customInteractionPoint.position;
			if (useDirectionOfCustomInteracitonPoint)
			{
				ray.direction = customInteractionPoint.forward;
			}
			else
			{
				// Casts from the camera through the custom point.
				ray.direction = customInteractionPoint.position - cameraTransform.position;
			}
		}
		else
		{
			ray.origin = MyTransform.position;
			ray.direction = -head.up;
		}
		Debug.DrawRay(ray.origin, ray.direction * 50f, Color.cyan, 5f);
		// Looks up to 50 units on chocolateMask layers only. A miss sends the arm back instead of
		// working.
		if (Physics.Raycast(ray, out var hitInfo, 50f, chocolateMask.value))
		{
			isBusy = true;
			StartDripping();
			this.OnPerformAction(hitInfo.point, hitInfo.textureCoord);
		}
		else
		{
			MoveBack();
		}
	}

	public void StartDripping()
	{
		// Stopping first prevents two splash chains and resets the count.
		StopDripping();
		Invoke("PutSplash", UnityEngine.Random.Range(1f, 2f));
	}

	public void StopDripping()
	{
		CancelInvoke("PutSplash");
		numberOfSplashes = 10;
	}

	private void PutSplash()
	{
		if (machineArm.GetState() == ChocolateMachineArmState.Dragged)
		{
			machineArm.PutSplash(head.position);
		}
		// Post-decrement: counts 10 down to 0 pass, so 11 reschedules follow the first call, 12
		// calls in all. A splash is only placed on calls where the arm is dragged.
		if (numberOfSplashes-- >= 0)
		{
			Invoke("PutSplash", UnityEngine.Random.Range(1f, 2f));
		}
	}

	protected void MoveBack()
	{
		machineArm.MoveBack();
		isBusy = false;
	}

	/// <summary>
	/// The head also counts as busy while the arm is snapped, so it can't be swapped mid-refill.
	/// </summary>
	public bool IsBusy()
	{
		if (isBusy)
		{
			return true;
		}
		ChocolateMachineArmState state = machineArm.GetState();
		if (state == ChocolateMachineArmState.Snapped || state == ChocolateMachineArmState.DraggedSnaped)
		{
			return true;
		}
		return false;
	}
}
