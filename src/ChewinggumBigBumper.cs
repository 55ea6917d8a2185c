/*
 * Gives a bumper a tinted light that fades to the colour of each gum it bumps, and adds a bounce
 * animation and a sound. It listens to the sibling ChewinggumBumper's OnBumped event from Awake
 * until OnDestroy; the intro sequence also calls PlayAnimation directly.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(ChewinggumBumper))]
[SelectionBase]
public class ChewinggumBigBumper : MonoBehaviour
{
    [SerializeField]
    private MeshRenderer light;
    [SerializeField]
    private Color bumperStartColor;
    [SerializeField]
    private Animation animation;

    private ChewinggumBumper bumper;
    private Material material;

    public void Awake()
    {
        // Reading .material gives this renderer its own material instance, so tinting it leaves
        // other renderers that share the asset unchanged.
        material = light.material;

        bumper = GetComponent<ChewinggumBumper>();
        bumper.OnBumped += OnBumped;
        ChangeColor(bumperStartColor);
    }

    private void OnDestroy()
    {
        bumper.OnBumped -= OnBumped;
    }


    public void ChangeColor(Color newColor, float time = .3f)
    {
        // Tweens the shader's "_TintColor" property over time seconds.
        material.DOColor(newColor, "_TintColor", time);
    }

    private void OnBumped(Chewinggum gum)
    {
        Color color = gum.GetColor();

        float time = .3f;

        PlayAnimation();
        ChangeColor(color, time);
        ChewinggumSounds.Play("BallBounceRubber");
    }

    public void PlayAnimation()
    {
        // The animation is optional: without it a bump still recolours the light and plays the
        // sound.
        if (animation)
        {
            animation.Play("Bounce");
        }
    }
}
