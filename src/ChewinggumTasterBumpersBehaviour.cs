/*
 * Pulls the taster machine's gum toward the nearest bumper on each physics step with a
 * constant-size force, and forwards setup to each bumper. AddGum and RemoveGum set the tracked gum
 * and switch all child colliders on or off. DisabledGravity stops the pull, and nothing here turns
 * it back on.
 */
using UnityEngine;
using DG.Tweening;

public class ChewinggumTasterBumpersBehaviour : MonoBehaviour 
{
	[SerializeField] ChewinggumTasterBumper[] bumpers;
	private Chewinggum gum;
	private float attractingForce = 9.81f;
	private bool isGravityEnabled = true;

	public void Initialise(ChewinggumMachine machine, float _attractingForce, float _pushingForce)
	{
		foreach(ChewinggumTasterBumper bumper in bumpers)
		{
			bumper.Initialise(machine, _pushingForce);
		}
		attractingForce = _attractingForce;
	}

	private void EnableColliders(bool enable)
	{
		foreach(Collider col in GetComponentsInChildren<Collider>())
		{
			col.enabled = enable;
		}
	}

	private void FixedUpdate()
	{
		if(gum && isGravityEnabled)
		{
			Vector3 directionVector = (FindTheClosestBumperPosition(gum.MyTransform.position).Value - gum.MyTransform.position);
			// Uses the default ForceMode.Force, so the acceleration depends on the gum's mass.
			gum.MyRigidbody.AddForce(directionVector.normalized * attractingForce);
		}
	}

	private Vector3? FindTheClosestBumperPosition(Vector3 position)
	{
		float minDistance = float.MaxValue;
		ChewinggumTasterBumper theClosest = null;
		float distance;

		foreach(ChewinggumTasterBumper bumper in bumpers)
		{
			// Squared distances keep the same order as real distances without a square root.
			distance = (bumper.MyTransform.position - position).sqrMagnitude;
			if(distance < minDistance)
			{
				minDistance = distance;
				theClosest = bumper;
			}
		}

		if(theClosest)
		{
			return theClosest.MyTransform.position;
		}
		// Reached only when bumpers is empty.
		return null;
	}

	public void DisabledGravity()
	{
		isGravityEnabled = false;
	}

	public void AddGum(Chewinggum newGum)
	{
		gum = newGum;
		EnableColliders(true);
	}

	public void RemoveGum()
	{
		gum = null;
		EnableColliders(false);
	}

	private void TurnLightOn()
	{

	}

	private void TurnLightOff()
	{

	}
}
