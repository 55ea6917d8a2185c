/*
 * Chooses the colours for pattern rings from a larger palette. Each touch shifts a window over
 * allColours by one and writes each chosen colour into the matching renderer's shared material.
 * The starting offset is random. Show and Hide scale the picker in and out, and its collider is on
 * only once it is fully shown.
 */
using UnityEngine;
using DG.Tweening;
using ZenvoRix;

[RequireComponent(typeof(DPRaycastReceiver))]
public class ChewinggumPatternColourPicker : MonoBehaviour 
{
	[SerializeField] Color[] colours;
	[SerializeField] Color[] allColours;
	[SerializeField] Renderer[] renderers;

	private Material[] gameMaterials;
	private int counter;
	private Vector3 startScale;

	private void Awake()
	{
		GetComponent<DPRaycastReceiver>().OnTouch += OnTouch;
		startScale = transform.localScale;
		// Sized by colours but filled from renderers, so renderers needs at least colours.Length
		// entries for SwitchColours to find each material.
		gameMaterials = new Material[colours.Length];
		for(int i = 0; i < renderers.Length; i++)
		{
			gameMaterials[i] = renderers[i].sharedMaterial;
		}
		counter = Random.Range(0, allColours.Length);
		SwitchColours();
	}

	private void OnDestroy()
	{
		GetComponent<DPRaycastReceiver>().OnTouch -= OnTouch;
	}

	public Color GetColour(int ringNumber)
	{
		return colours[ringNumber];
	}

	private void SwitchColours()
	{
		counter++;
		for(int i = 0; i < colours.Length; i++)
		{
			// Wraps around the palette; with 5 palette colours and counter 3, ring 0 gets entry 3,
			// ring 1 entry 4 and ring 2 entry 0.
			colours[i] = allColours[(i+counter)%(allColours.Length)];
			// sharedMaterial, so every renderer using that material changes colour too.
			gameMaterials[i].SetColor("_Color", colours[i]);
		}
	}

	private void OnTouch(DPRaycastHit rayHit)
	{
		SwitchColours();
	}

	public void Show()
	{
		transform.DOScale(startScale, 0.3f).OnComplete(() => GetComponent<Collider>().enabled = true);
	}

	public void Hide()
	{
		GetComponent<Collider>().enabled = false;
		transform.DOScale(Vector3.zero, 0.3f);
	}
}
