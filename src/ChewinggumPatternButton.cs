/*
 * Holds a gum at the pattern machine's centre. When the trigger catches a gum, the button stops
 * its physics, disables the trigger and tells the machine. While held, the gum orbits the button
 * and a hint particle system emits. Touching the button releases the gum with a horizontal impulse
 * away from the centre and flashes the button. Initialise must run before touches arrive, since it
 * subscribes the touch handler.
 */
using UnityEngine;
using ZenvoRix;
using DG.Tweening;

[RequireComponent(typeof(Collider), typeof(DPRaycastReceiver))]
public class ChewinggumPatternButton : MonoBehaviour 
{
	[SerializeField] new private Collider collider;
	[SerializeField] private Collider trigger;
	[SerializeField] private new Renderer renderer;
	[SerializeField] private ParticleSystem hint;
	
	/// <summary>
	/// Tracks the emission state, so enableEmission is written only when it changes.
	/// </summary>
	private bool isEmitting;
	private ChewinggumMachinePattern machine;
	private float rotationSpeed;
	private Chewinggum gumInside;
	private float pushingForce;

	public void Initialise(ChewinggumMachinePattern _machine, float _rotationSpeed, float _pushingForce)
	{
		machine = _machine;
		rotationSpeed = _rotationSpeed;
		pushingForce = _pushingForce;
		GetComponent<DPRaycastReceiver>().OnTouch += OnTouch;
		hint.enableEmission = false;
		isEmitting = false;
	}

	private void OnDestroy()
	{
		GetComponent<DPRaycastReceiver>().OnTouch -= OnTouch;
	}

	private void OnTouch(DPRaycastHit rayHit)
	{
		if(gumInside)
		{
			gumInside.EnablePhysics();
			// Zeroing Y keeps the push horizontal; a gum exactly above the centre gives a zero
			// vector and no push.
			Vector3 direction = (gumInside.MyTransform.position - transform.position).CopyChangeY(0);
			gumInside.MyRigidbody.AddForce(direction.normalized * pushingForce, ForceMode.Impulse);
			LightButton();
			gumInside = null;
			ChewinggumSounds.Play("PatternButton");
		}
	}

	private void OnTriggerEnter(Collider col)
	{
		if(!gumInside)
		{
			Chewinggum gum = col.GetComponent<Chewinggum>();
			if(gum)
			{
				gumInside = gum;
				gum.DisablePhysics();
				// Turned off so the same gum isn't caught again right away; EnableTrigger or
				// MachineEnter turns it back on.
				trigger.enabled = false;
				machine.SnappedToCenter();
			}
		}
	}

	private void FixedUpdate()
	{
		if(gumInside)
		{
			// Orbits by Time.deltaTime × rotationSpeed degrees each physics step.
			gumInside.MyTransform.RotateAround(transform.position, Vector3.up, (Time.deltaTime*rotationSpeed));
			if(!isEmitting)
			{
				hint.enableEmission = true;
				isEmitting = true;
			}
		}
		else if(isEmitting)
		{
			hint.enableEmission = false;
			isEmitting = false;
		}
	}

	public void MachineEnter(Candy gum)
	{
		// Takes the gum as held directly, without the trigger path, so the machine isn't sent
		// SnappedToCenter here.
		gumInside = gum as Chewinggum;
		collider.enabled = true;
		trigger.enabled = true;
	}

	public void MachineExit()
	{
		collider.enabled = false;
		trigger.enabled = false;
		if(gumInside)
		{
			gumInside.MyRigidbody.isKinematic = false;
			gumInside.MyTransform.parent = null;
			gumInside = null;
		}
	}

	public void EnableTrigger(bool enable)
	{
		trigger.enabled = enable;
	}

	private void LightButton()
	{
		// Flashes the blend up to 1 over 0.1 s, then back to 0 over another 0.1 s.
		renderer.material.DOFloat(1f, "_BlendValue", 0.1f).OnComplete(() => renderer.material.DOFloat(0f, "_BlendValue", 0.1f));
	}
}
