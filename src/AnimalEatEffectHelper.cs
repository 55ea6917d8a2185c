using UnityEngine;

using DG.Tweening;

/// <summary>
/// Handle animal eating effects
/// </summary>
public class AnimalEatEffectHelper : MonoBehaviour
{
	[SerializeField]
	private Renderer head;

	[SerializeField]
	private Renderer tongue;

	[SerializeField]
	private GameObject chewinggumBubble;

	[SerializeField]
	private ParticleSystem chocolateSprinkle;

	[SerializeField]
	private ParticleSystem sweetEffect;

	[SerializeField]
	private ParticleSystem spicyEffect;

	[SerializeField]
	private ParticleSystem sourEffect;		

	[SerializeField]
	private ParticleSystem frostyEffect;		

	// caching
	private Renderer chewinggumRender;
	// end caching


	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start ()
	{
		if (chewinggumBubble != null)
		{
			chewinggumRender = chewinggumBubble.GetComponentInChildren<Renderer>();
		}

		ResetTexture();
	}

	/// <summary>
	/// Resets the texture.
	/// </summary>
	void ResetTexture()
	{
		SetRenderColor(head, null);
		SetRenderColor(tongue, null);

		if (chewinggumRender != null)
		{
			chewinggumRender.enabled = false;
		}
	}

	/// <summary>
	/// Changes the head texture.
	/// </summary>
	/// <param name="color">Color.</param>
	public void ChangeHeadTexture(Color? color = null, float time = 0f)
	{
		SetRenderColor(head, color, time);
	}

	/// <summary>
	/// Changes the tongue texture.
	/// </summary>
	/// <param name="color">Color.</param>
	public void ChangeTongueTexture(Color? color = null, float time = 3f)
	{
		SetRenderColor(tongue, color, time);
	}


	/// <summary>
	/// Shows the chewinggum bubble.
	/// </summary>
	/// <param name="color">Color.</param>
	/// <param name="time">Time.</param>
	public void ShowChewinggumBubble(Color? color, float time = 0.8f)
	{
		if (chewinggumBubble != null)
		{
			SetRenderColor(chewinggumRender, color);

			chewinggumBubble.transform.localScale = Vector3.zero;
			
			chewinggumRender.enabled = true;

			chewinggumBubble.transform.
				DOScale(1.5f, time).
				OnComplete(HideChewinggumBubble);
		}
	}

	/// <summary>
	/// Shows the bubble explode.
	/// </summary>
	public void ShowBubbleExplode()
	{
		if (chewinggumBubble != null)
		{
			Color color = chewinggumRender.material.GetColor("_Color");
			
			chewinggumBubble.transform.DOKill();
			chewinggumRender.enabled = false;
			
			ChangeHeadTexture(color);			
		}
	}


	/// <summary>
	/// Plays the chocolate sprinkle.
	/// </summary>
	public void PlayChocolateSprinkle()
	{
		if (chocolateSprinkle != null)
		{
			chocolateSprinkle.Play();
		}
	}

	/// <summary>
	/// Hides the chewinggum bubble.
	/// </summary>
	void HideChewinggumBubble()
	{
		chewinggumBubble.transform.DOScale(0f, 0.8f);
	}


	/// <summary>
	/// Sets the color of the render.
	/// </summary>
	/// <param name="color">Color.</param>
	void SetRenderColor(Renderer render, Color? color, float time = 0f)
	{
		if (render == null)
		{
			return;
		}
		
		if (color != null)
		{
			render.material.DOColor(color.Value, "_Color", time);
			render.material.DOFloat(1f, "_Blend", time);
		}
		else
		{
			render.material.DOFloat(0f, "_Blend", time);
		}
	}

	/// <summary>
	/// Plays the sweet effect.
	/// </summary>
	public void PlaySweetEffect()
	{
		if (sweetEffect != null)
		{
			sweetEffect.Play();
		}
	}

	/// <summary>
	/// Plays the spicy effect.
	/// </summary>
	public void PlaySpicyEffect()
	{
		if (spicyEffect != null)
		{
			spicyEffect.Play();
		}
	}

	/// <summary>
	/// Plays the sour effect.
	/// </summary>
	public void PlaySourEffect()
	{
		if (sourEffect != null)
		{
			sourEffect.Play();
		}
	}

	/// <summary>
	/// Plays the frosty effect.
	/// </summary>
	public void PlayFrostyEffect()
	{
		if (frostyEffect != null)
		{
			frostyEffect.Play();
		}
	}	
}
