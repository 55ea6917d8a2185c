/*
 * Turns a head bone procedurally toward a world point or a transform, then eases it back to its
 * animated or bind pose. LateUpdate runs after the Animator has posed the bone: it updates the
 * child eyes, records the animated rotation, then advances a small state machine. Each frame's
 * turn starts from the rotation written the frame before, not from the pose the Animator just
 * reset, so motion stays continuous; that memory is cleared only in Idle. Steps move at
 * rotationSpeed degrees per second and are clamped to maxAngle from the bind rotation.
 */
using DG.Tweening;
using UnityEngine;

public class RoomCharacterHead : MonoBehaviour
{
	public delegate void RoomCharacterHeadHandler();
	public event RoomCharacterHeadHandler OnRotatedTo;
	public event RoomCharacterHeadHandler OnRotatedBack;
	public event RoomCharacterHeadHandler OnStartLookAt;
	public event RoomCharacterHeadHandler OnStopLookAt;

	[SerializeField]
	private Animator characterAnimator;

	[SerializeField]
	private Transform headBoneTransform;

	[SerializeField]
	private float maxAngle = 35;

	/// <summary>
	/// Tolerance in degrees for counting a rotation as arrived.
	/// </summary>
	[SerializeField]
	private float accAngle = 0.5f;

	/// <summary>
	/// Degrees per second; at 330 and a 0.02 s frame the bone moves at most 6.6 degrees.
	/// </summary>
	public float rotationSpeed = 330;

	private Transform headBoneParentTransform;

	private Quaternion initialRotation;

	private HeadState headState;

	private Transform targetTransform;
	
	private Vector3 targetPosition;
	
	private Quaternion? lastUpdatedRotation;
	
	private Quaternion? lastOverwrittenRotation;

	/// <summary>
	/// Extra pitch in degrees added after the clamp, so maxAngle does not limit it.
	/// </summary>
	public float offset;

	private RoomCharacterEye[] eyes;

	public Transform HeadBoneTransform
	{
		get { return headBoneTransform; }
	}

	private enum HeadState
	{
		Idle,
		RotatingToPosition,
		RotatingToTarget,
		RotatingBack,
	}

	#region MonoBehaviour methods

	private void Awake()
	{
		headBoneParentTransform = headBoneTransform.parent;
		initialRotation = headBoneTransform.localRotation;

		eyes = GetComponentsInChildren<RoomCharacterEye>();
	}

	protected virtual void LateUpdate()
	{
		DoEyesUpdate();
		// Must run before DoHeadState, because the stored pose becomes the target for RotateBack.
		StoreAnimatedRotation();
		DoHeadState();
	}

	#endregion

	protected virtual void DoEyesUpdate()
	{
		if (eyes.Length > 0)
		{
			foreach (RoomCharacterEye eye in eyes)
			{
				eye.DoUpdate();
			}
		}
	}

	private void DoHeadState()
	{
		switch (headState)
		{
			case HeadState.Idle: 
				// Clearing this makes the next look start from the freshly animated pose.
				lastOverwrittenRotation = null;
				break;
			case HeadState.RotatingToPosition: 
				RotateTowardsTarget(targetPosition);
				break;
			case HeadState.RotatingToTarget: 
				RotateTowardsTarget(targetTransform);
				break;
			case HeadState.RotatingBack:
				RotateBack();
				break;
		}
	}

	private void StoreAnimatedRotation()
	{
		// Null when no clip is playing, which makes RotateBack fall back to initialRotation.
		lastUpdatedRotation = AssertAnimatorPresent()  ?  headBoneTransform.localRotation  :  (Quaternion?) null;
	}

	#region actions

	/// <summary>
	/// Each call restarts the look and raises OnStartLookAt, even if the head is already looking.
	/// </summary>
	public void LookAt(Transform targetTransform)
	{
		this.targetTransform = targetTransform;
		
		SetState(HeadState.RotatingToTarget);

		if (OnStartLookAt != null)
		{
			OnStartLookAt();			
		}
	}

	public void LookAt(Vector3 targetWorldPosition)
	{
		targetPosition = targetWorldPosition;
		SetState(HeadState.RotatingToPosition);

		if (OnStartLookAt != null)
		{
			OnStartLookAt();			
		}
	}

	public void StopLookingAt()
	{
		// Idle or already returning heads are left alone, so OnStopLookAt is not raised twice.
		if (IsLookingAt())
		{
			targetTransform = null;

			SetState(HeadState.RotatingBack);
			
			if (OnStopLookAt != null)
			{
				OnStopLookAt();
			}
		}
	}

	public bool IsLookingAt()
	{
		bool isLookingAt = false;

		if (headState == HeadState.RotatingToPosition || headState == HeadState.RotatingToTarget)
		{
			isLookingAt = true;
		}

		return isLookingAt;
	}

	#endregion

	private void SetState(HeadState headState)
	{
		this.headState = headState;
	}
	
	private void RotateTowardsTarget(Transform targetTransform)
	{
		if (targetTransform != null)
		{
			RotateTowardsTarget(targetTransform.position);
		}
		else
		{
			// A cleared target switches to returning within the same frame.
			SetState(HeadState.RotatingBack);
			RotateBack();
		}
	}
	
	private void RotateTowardsTarget(Vector3 targetPosition)
	{
		// Both the vector to the target and world up are taken in the parent's local space, to
		// match localRotation.
		Vector3 toTargetVector = headBoneParentTransform.InverseTransformPoint(targetPosition) - headBoneTransform.localPosition;
		Quaternion finalRotation = Quaternion.LookRotation(toTargetVector, headBoneParentTransform.InverseTransformDirection(Vector3.up));
		Quaternion startRotation = lastOverwrittenRotation == null  ?  headBoneTransform.localRotation  :  (Quaternion) lastOverwrittenRotation; 
		UpdateRotation(startRotation, finalRotation, OnRotatedTo);

		ApplyOffset ();
	}

	private void ApplyOffset()
	{
		// Applied after lastOverwrittenRotation is stored, so the offset never builds up from
		// frame to frame.
		headBoneTransform.localEulerAngles += new Vector3 (offset, 0, 0);
	}

	private void RotateBack()
	{
		Quaternion finalRotation = lastUpdatedRotation == null  ?  initialRotation  :  (Quaternion) lastUpdatedRotation;
		Quaternion startRotation = lastOverwrittenRotation == null  ?  headBoneTransform.localRotation  :  (Quaternion) lastOverwrittenRotation; 
		UpdateRotation(startRotation, finalRotation, OnRotatedBack);
	}

	private void OnRotateBackComplete()
	{
		SetState(HeadState.Idle);
	}

	private void UpdateRotation(Quaternion startRotation, Quaternion finalRotation, RoomCharacterHeadHandler onComplete = null)
	{
		Quaternion currentRotation = GetCurrentClampedRotation(finalRotation, startRotation);

		headBoneTransform.localRotation = currentRotation;
		lastOverwrittenRotation = currentRotation;

		// Checked before the offset is added; a target past maxAngle is never reached, so
		// OnRotatedTo then never fires. While the head is held on a reachable target, it fires on
		// every frame.
		if (AssertRotationsEqual(currentRotation, finalRotation))
		{
			// The state is set to Idle before OnRotatedBack is raised.
			if (headState == HeadState.RotatingBack)
			{
				OnRotateBackComplete();
			}

			if (onComplete != null)
			{
				onComplete();
			}
		}
	}

	private Quaternion GetCurrentClampedRotation(Quaternion finalRotation, Quaternion startRotation)
	{
		Quaternion currentRotation = Quaternion.RotateTowards(startRotation, finalRotation, Time.deltaTime * rotationSpeed);

		float deltaAngle = Quaternion.Angle(initialRotation, currentRotation);
		if (deltaAngle > maxAngle)
		{
			// Pulls the rotation back along the same arc: a step that lands 40 degrees from the
			// bind pose with maxAngle 35 ends at 35.
			currentRotation = Quaternion.RotateTowards(initialRotation, currentRotation, maxAngle);
		}
		return currentRotation;
	}

	private bool AssertRotationsEqual(Quaternion firstRotation, Quaternion secondRotation)
	{
		return Quaternion.Angle(firstRotation, secondRotation) < accAngle;
	}

	private bool AssertAnimatorPresent()
	{
		bool assertAnimatorPresent = false;
		
		if (characterAnimator != null  &&  characterAnimator.isActiveAndEnabled)
		{
			// A zero-length state counts as no animation.
			assertAnimatorPresent = characterAnimator.GetCurrentAnimatorStateInfo(0).length != 0;
		}
		
		return assertAnimatorPresent;
	}
}
