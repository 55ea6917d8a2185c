/*
 * A touchable bumper in the taster machine. It lights up and records the gum while the gum is
 * inside its trigger. A touch then kicks the gum with an impulse pointing from middlePoint out
 * through the bumper. The light turns off when the gum leaves or when the machine raises
 * OnMachineExit. Initialise must run before OnDestroy, which unsubscribes through taster.
 */
using UnityEngine;
using DG.Tweening;
using ZenvoRix;

[RequireComponent(typeof(DPRaycastReceiver))]
public class ChewinggumTasterBumper : MonoBehaviour 
{
	private Chewinggum gum;
	[SerializeField] Transform middlePoint;
	private float pushingForce = 5f;
	[SerializeField] private new Animation animation;
	[SerializeField] Renderer renderer;
	private ChewinggumMachine taster;
	private Material material;
	string blend = "_BlendValue";
	private Transform _transform;
	/// <summary>
	/// Caches the transform on first use.
	/// </summary>
	public Transform MyTransform
	{
		get
		{
			if(_transform == null)
			{
				_transform = GetComponent<Transform>();
			}
			return _transform;
		}
	}	

	private void Awake()
	{
		GetComponent<DPRaycastReceiver>().OnTouch += OnTouch;
		// Renderer.material gives this bumper its own material instance, so each light fades on
		// its own.
		material = renderer.material;
	}

	public void Initialise(ChewinggumMachine machine, float _pushingForce)
	{
		pushingForce = _pushingForce;
		taster = machine;
		taster.OnMachineExit += TurnLightOff;
	}

	private void OnDestroy()
	{
		GetComponent<DPRaycastReceiver>().OnTouch -= OnTouch;
		taster.OnMachineExit -= TurnLightOff;
	}

	private void OnTriggerEnter(Collider collider)
	{
		Chewinggum gum = collider.GetComponent<Chewinggum>();
		if(gum)
		{
			this.gum = gum;
			TurnLightOn();
			ChewinggumSounds.Play("MetalPlateImpact");
		}
	}

	private void OnTriggerExit(Collider collider)
	{
		Chewinggum gum = collider.GetComponent<Chewinggum>();
		if(gum)
		{
			// Any gum leaving clears the record and the light.
			this.gum = null;
			TurnLightOff();
		}
	}

	private void OnTouch(DPRaycastHit rayHit)
	{
		if(gum)
		{
			PushChewingGumAway();
		}
	}

	private void PushChewingGumAway()
	{
		// Points from middlePoint to the bumper and is normalised below, so the impulse always has
		// magnitude pushingForce.
		Vector3 direction = MyTransform.position - middlePoint.position;
		Debug.DrawRay(gum.MyTransform.position, direction*pushingForce, Color.cyan, 3f);
		gum.MyRigidbody.AddForce(direction.normalized * pushingForce, ForceMode.Impulse);
		animation.Play("Bounce");
		ChewinggumSounds.Play("PatternImpact");
	}

	private void TurnLightOn()
	{
		material.DOFloat(1f, blend, 0.2f);	
	}

	private void TurnLightOff()
	{
		material.DOFloat(0f, blend, 0.2f);
	}
}
