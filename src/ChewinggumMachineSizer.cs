/*
 * Resizes the candy in the machine by dragging. The touch's screen distance from rotationPoint is
 * mapped between the screen distances of smallPoint and bigPoint to a 0–1 value. That value sets
 * the candy's scale, its place on the small–big line, the disk animator, the material blend and
 * the loop pitch. A drag starts only when the touch lands near the candy's current size, and it
 * ends when that finger lifts. Once the base class reports a snap, the rotation point spins,
 * slower for bigger candy.
 */
using UnityEngine;
using DG.Tweening;
using ZenvoRix;

[RequireComponent(typeof(DPRaycastReceiver))]
public class ChewinggumMachineSizer : ChewinggumMachine 
{
	[SerializeField] private float rotationSpeed = 10f;
	[SerializeField] private Animator diskToResize;
	[SerializeField] private float maxScale = 1f;
	[SerializeField] private float minScale = 0.6f;
	[SerializeField] private Transform wall;
	[SerializeField] private Transform rotationPoint;
	[SerializeField] private Transform bigPoint;
	[SerializeField] private Transform smallPoint;
	[SerializeField] private Renderer mainRenderer;
	[SerializeField] private Transform enviornmentRing;
	[SerializeField] private Transform pandaPaw;

	private Vector3 startCandyScale;
	private float maxDistance;
	private float minDistance;
	private float currentDistance;
	/// <summary>
	/// Normalised size, 0 at smallPoint/minScale and 1 at bigPoint/maxScale; reset to 0.5 on each
	/// entry.
	/// </summary>
	private float lerp = 0.5f;
	private float lastScale = 1f;
	/// <summary>
	/// Finger driving the resize; set only by an accepted touch and cleared when that finger lifts.
	/// </summary>
	private int? fingerID;
	private Vector2 centerPosition;
	private bool isSnapped;
	private int soundId;

	protected void Awake()
	{
		base.Awake();
		GetComponent<DPRaycastReceiver>().OnTouch += OnTouch;
		DPTouchEventSender.Instance.OnTouchUp += OnTouchRelease;
		OnSnapped += OnSnappedCandy;
		startCandyScale = Vector3.one;
		centerPosition = Camera.main.WorldToScreenPoint(rotationPoint.position);
		// Screen-pixel distances are measured once here, so they fit the camera pose at Awake.
		maxDistance = currentDistance = (Camera.main.WorldToScreenPoint(bigPoint.position) - Camera.main.WorldToScreenPoint(rotationPoint.position)).magnitude;
		minDistance = (Camera.main.WorldToScreenPoint(smallPoint.position) - Camera.main.WorldToScreenPoint(rotationPoint.position)).magnitude;
	}

	protected void OnDestroy()
	{
		base.OnDestroy();
		GetComponent<DPRaycastReceiver>().OnTouch -= OnTouch;
		if(DPTouchEventSender.Instance != null)
		{
			DPTouchEventSender.Instance.OnTouchUp -= OnTouchRelease;
		}
		OnSnapped -= OnSnappedCandy;
	}

	public override void EnterMachine(Candy newGum)
	{
		base.EnterMachine(newGum);
		lerp = 0.5f;
		GetComponent<Collider>().enabled = true;
		newGum.MyTransform.parent = rotationPoint;
		wall.DOScale(1f, moveTime).OnComplete(() => EnableWall(true));
		// Maps the candy scale into 0–1; e.g. min 0.6, max 1 and scale 0.8 give 0.5.
		float normalisedSize = (candyInside.MyTransform.localScale.x - minScale)/(maxScale-minScale);
		diskToResize.SetFloat("Size", normalisedSize);
		mainRenderer.sharedMaterial.SetFloat("_BlendValue", normalisedSize);
		ChewinggumSounds.Play("SizeMachineStartup");
	}

	public override void ExitMachine()
	{
		base.ExitMachine();

		GetComponent<Collider>().enabled = false;
		wall.DOScale(0f, moveTime).OnComplete(() => EnableWall(false));
		isSnapped = false;
		ChewinggumSounds.Play("SizeMachineCloseup");
		ChewinggumSounds.Stop(soundId);
	}

	private void OnSnappedCandy()
	{
		isSnapped = true;
		float normalisedSize = (candyInside.MyTransform.localScale.x - minScale)/(maxScale-minScale);
		candyInside.DisablePhysics();
		// Moves the candy to the point matching its size, so a later drag starts from a consistent
		// position.
		candyInside.MyTransform.DOMove(Vector3.Lerp(smallPoint.position, bigPoint.position, normalisedSize), 0.3f);
		soundId = ChewinggumSounds.Play("RingLoop");
	}

	private void FixedUpdate()
	{
		if(isSnapped)
		{
			// The divisor runs from 0.5 to 1.5, so speed runs from twice rotationSpeed (smallest)
			// to two thirds of it (largest); rotationSpeed 10 at lerp 0 gives 20 degrees per
			// second.
			rotationPoint.RotateAround(rotationPoint.position, Vector3.up, rotationSpeed*Time.deltaTime/(lerp+0.5f));		
		}
	}

	public override void OnTouchButton(DPRaycastHit rayHit)
	{
		base.OnTouchButton(rayHit);
		ChangeRing();
	}

	private void ChangeRing()
	{
		enviornmentRing.DOKill();
		
		// Toggles the ring between 1 and 0.5 by its current scale, so a touch mid-tween goes by
		// wherever the ring is.
		if(enviornmentRing.localScale.x > 0.9f)
		{
			enviornmentRing.DOScale(0.5f, 0.5f);
		}
		else
		{
			enviornmentRing.DOScale(1, 0.5f);
		}
	}

	private void OnTouch(DPRaycastHit rayHit)
	{
		if(IsBusy() && !fingerID.HasValue)
		{
			// The drag is accepted only if the touch maps to a scale within 0.2 of the candy's;
			// e.g. min 0.6, max 1 and a touch at 75% of the range give 0.9, and a candy at 0.8
			// differs by 0.1, so it is accepted.
			currentDistance = (rayHit.touch.touchPosition - centerPosition).magnitude;
			float objectScale = (currentDistance-minDistance)/(maxDistance-minDistance);
			objectScale = Mathf.Clamp01(objectScale);
			objectScale = (objectScale*(maxScale-minScale))+minScale;
			float difference = Mathf.Abs(objectScale - candyInside.MyTransform.localScale.x);
			if(difference < 0.2f)
			{
				fingerID = rayHit.touch.fingerId;
			}
		}
	}

	private void OnTouchRelease(DPTouch touch)
	{
		if(fingerID.HasValue && fingerID.Value == touch.fingerId)
		{
			fingerID = null;
		}
	}

	private void UpdateLerp()
	{
		// Reads fingerID.Value, so this must only be called while a finger is held, as Update
		// does.
		currentDistance = (DPInput.GetTouch(fingerID.Value).touchPosition - centerPosition).magnitude;
		lerp = (currentDistance-minDistance)/(maxDistance-minDistance);
		lerp = Mathf.Clamp01(lerp);
		// Pitch falls from 1.5 at the smallest size to 0.5 at the largest.
		ChewinggumSounds.SetPitch(soundId, 1.5f - lerp);
	}

	private void Update()
	{
		if(IsBusy() && fingerID.HasValue)
		{
			UpdateLerp();
			ApplyChange(lerp);
			float currentScale = lerp * (maxScale - minScale) + minScale;
			lastScale = currentScale;
			pandaPaw.localScale = Vector3.one * currentScale;
			// startCandyScale is Vector3.one, so the candy's uniform scale equals currentScale.
			candyInside.MyTransform.localScale = startCandyScale * currentScale;
		}
	}

	private void ApplyChange(float normalisedSize)
	{
		Vector3 newPosition = Vector3.Lerp(smallPoint.position, bigPoint.position, normalisedSize);
		candyInside.MyTransform.position = newPosition;
		diskToResize.SetFloat("Size", normalisedSize);
		mainRenderer.sharedMaterial.SetFloat("_BlendValue", normalisedSize);
	}

	private void EnableWall(bool enable)
	{
		// Called from tween completions, so the wall's colliders switch only after it has finished
		// scaling.
		foreach(Collider col in wall.GetComponentsInChildren<Collider>())
		{
			col.enabled = enable;
		}
	}
}
