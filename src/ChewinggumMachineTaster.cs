/*
 * Shows one taste holder at a time and tints the floor to match; the machine button cycles it
 * while the machine is sleeping. When a gum enters, the chosen taste shows full, the bumper
 * behaviour starts pulling the gum, and the floor and splash colliders turn on. Exit undoes these
 * steps. Holders call AddedTaste to pass their taste to the gum inside.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using ZenvoRix;

public class ChewinggumMachineTaster : ChewinggumMachine 
{
	[SerializeField] List<ChewinggumTasteHolder> tastes;
	[SerializeField] float attractingForce = 9.81f;
	[SerializeField] float pushingForce = 1f;
	[SerializeField] ChewinggumTasterBumpersBehaviour bumpersBehaviour;
	[SerializeField] Renderer floorRenderer;
	[SerializeField] Collider floor;
	[SerializeField] Collider splashPlane;
	private int tasteCount;
	
	protected override void Awake()
	{
		base.Awake();
		foreach(ChewinggumTasteHolder taste in tastes)
		{
			taste.Initialise(this);
		}
		bumpersBehaviour.Initialise(this, attractingForce, pushingForce);
		// The integer Random.Range excludes its upper bound, giving 1 to Count-1, and Start then
		// advances it once before showing.
		tasteCount = Random.Range(1, tastes.Count);
	}

	private void Start()
	{
		UpdateTastes();
	}

	public override void EnterMachine(Candy newGum)
	{
		base.EnterMachine(newGum);
		tastes[tasteCount].ShowFull();
		bumpersBehaviour.AddGum(newGum as Chewinggum);
		floor.enabled = true;
		splashPlane.enabled = true;
		ChewinggumSounds.Play("TasteMachineStartup");
	}

	public override void ExitMachine()
	{
		base.ExitMachine();
		tastes[tasteCount].Show();
		bumpersBehaviour.RemoveGum();
		floor.enabled = false;
		splashPlane.enabled = false;
		ChewinggumSounds.Play("TasteMachineCloseup");
	}

	public override void OnTouchButton(DPRaycastHit touch)
	{
		base.OnTouchButton(touch);
		if(state == State.sleeping)
		{
			UpdateTastes();
		}
	}

	private void UpdateTastes()
	{
		// Wraps to 1, not 0, so index 0 is never picked; with 4 tastes the cycle is 1, 2, 3, 1.
		tasteCount++;
		if(tasteCount >= tastes.Count)
		{
			tasteCount = 1;
		}
		for(int i = 0; i < tastes.Count; i++)
		{
			if(tasteCount == i)
			{
				tastes[i].Show();
				// Renderer.material tints this renderer's own material instance.
				floorRenderer.material.SetColor("_TintColor", tastes[i].GetColor());
			}
			else
			{
				tastes[i].Hide();
			}
		}
	}

	public void AddedTaste(ChewinggumTasteHolder newTaste)
	{
		(candyInside as Chewinggum).ChangeTaste(newTaste);
	}
}
