/*
 * A paint pot the colouring head can dock with. Docking happens when the head stays in interact
 * range, the pot isn't already snapped, the head allows snapping, the head holds a different
 * colour and the arm is dragged. Within 2 units of the snap point, Snap gives the head this
 * colour, docks the arm, opens the cover and drips colour splashes every 2 s. When the
 * "disappears" clip has played, Unsnap releases the arm, closes the cover and restarts the head's
 * dripping.
 */
using DG.Tweening;
using UnityEngine;

public class ChocolateUtilColourPicker : ChocolateUtil
{
	[SerializeField]
	private Color paint;

	[SerializeField]
	private ChocolateColour colour;

	[SerializeField]
	private ParticleSystem particles;

	[SerializeField]
	private Animation animation;

	[SerializeField]
	private Transform cover;

	[SerializeField]
	private Animation hintAnimation;

	[SerializeField]
	private Transform snapPoint;

	private float snapTime;

	[SerializeField]
	private float coverMoveTime = 0.2f;

	private bool snapped;

	private int coroutineCounter;

	private float timeBetweenSplashes = 2f;

	private void Awake()
	{
		animation.Play("appears");
		// The clip length sets how long the arm stays snapped.
		snapTime = animation["disappears"].clip.length;
	}

	public override void Disable()
	{
		base.Disable();
		particles.enableEmission = false;
		if (ChocolateSounds.IsSoundPlaying("NozzleSuck"))
		{
			ChocolateSounds.Stop("NozzleSuck");
		}
	}

	protected override void MachineStayInteractRange()
	{
		base.MachineStayInteractRange();
		if (!snapped && ((ChocolateMachineColouringHead)head).CanSnap() && ((ChocolateMachineColouringHead)head).GetColour() != colour && machine.GetState() == ChocolateMachineArmState.Dragged)
		{
			// Distance uses the vector after CopyChangeY(0f); under 2 units the arm snaps.
			float magnitude = (snapPoint.position - machine.MyTransform.position).CopyChangeY(0f).magnitude;
			if (magnitude < 2f)
			{
				Snap();
			}
		}
	}

	private void Snap()
	{
		snapped = true;
		animation.Play("disappears");
		ChocolateSounds.Play("NozzleSuck");
		((ChocolateMachineColouringHead)head).SetColor(colour, paint);
		machine.Snap(snapPoint);
		cover.DOKill();
		cover.DOLocalRotate(new Vector3(-75f, 0f, 0f), coverMoveTime);
		container.Interacted();
		// DrippingRoutine keeps rescheduling itself until Unsnap cancels it.
		DrippingRoutine();
		Invoke("Unsnap", snapTime);
	}

	private void Unsnap()
	{
		snapped = false;
		particles.enableEmission = false;
		animation.Play("appears");
		ChocolateSounds.Play("ColourRefill");
		machine.UnSnap();
		cover.DOKill();
		cover.DOLocalRotate(Vector3.zero, coverMoveTime);
		container.Interacted();
		head.StartDripping();
		CancelInvoke("DrippingRoutine");
	}

	public void ShowHint()
	{
		// The door-swing hint is skipped while the pot is snapped.
		if (!snapped)
		{
			hintAnimation.Play("SwingDoor");
		}
	}

	private void DrippingRoutine()
	{
		// The splash is offset 0 to 0.3 units on x and z from the interaction point.
		machine.PutSplashOfColour(customInteractionPoint.position + new Vector3(Random.Range(0f, 0.3f), 0f, Random.Range(0f, 0.3f)), colour);
		Invoke("DrippingRoutine", timeBetweenSplashes);
	}
}
