/*
 * Stores a pattern id and its two textures for the pattern machine to query. It scales itself to
 * zero or back to its initial scale. isHidden keeps repeated Show or Hide calls from restarting
 * the tween.
 */
using UnityEngine;
using DG.Tweening;

public class ChewinggumPatternHolder : MonoBehaviour 
{
	[SerializeField] ChewinggumPattern pattern;
	[SerializeField] Texture2D texture;
	[SerializeField] Texture2D patternTexture;

	private ChewinggumMachinePattern machine;
	private Vector3 startScale;
	private bool isHidden;

	public void Initialise(ChewinggumMachinePattern _machine)
	{
		machine = _machine;
		// Show returns to the scale recorded here, so Initialise must run before the first Hide.
		startScale = transform.localScale;
	}

	public void Show()
	{
		if(isHidden)
		{
			transform.DOScale(startScale, 0.5f);
			isHidden = false;
		}
	}

	public void Hide()
	{
		if(!isHidden)
		{
			transform.DOScale(0f, 0.5f);
			isHidden = true;
		}
	}

	public ChewinggumPattern GetPattern()
	{
		return pattern;
	}

	public Texture2D GetTexture()
	{
		return texture;
	}

	public Texture2D GetPatternTexture()
	{
		return patternTexture;
	}
}
