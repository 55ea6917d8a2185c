/*
 * Lights one rail track segment. ChangeColor flashes the light to a colour and blends the optional
 * arrow on, then both fade back to the base colour set by Initialise. Initialise has to run before
 * ChangeColor, because it creates the material instances that both use.
 */
using UnityEngine;
using DG.Tweening;

[SelectionBase]
public class ChewinggumRailTrack : MonoBehaviour
{
    [SerializeField]
    private Renderer light;
    [SerializeField]
    private Renderer arrow;

    private Color baseColor;

    private Material lightMaterial;
    private Material arrowMaterial;

    private Transform _transform;
    /// <summary>
    /// Looks up the Transform on first access and caches it.
    /// </summary>
    public Transform MyTransform
    {
        get
        {
            if (_transform == null)
            {
                _transform = GetComponent<Transform>();
            }
            return _transform;
        }
    }

    public void Initialise(Color newColor)
    {
        lightMaterial = light.material;
        // The arrow is optional; every use of arrowMaterial first checks arrow.
        arrowMaterial = arrow ? arrow.material : null; 
        baseColor = newColor;
        ChangeToBaseColor();
    }

    public void ChangeColor(Color newColor, float time = .3f)
    {
        lightMaterial.DOColor(newColor, "_Color", time);
        // When the blend reaches 1, the completion callback starts a 0.3s fade back, so a flash
        // lasts about time + 0.3s.
        lightMaterial.DOFloat(1, "_Blend", time).OnComplete(ChangeToBaseColor);

        if (arrow)
        {
            arrowMaterial.DOFloat(1, "_BlendValue", time);
        }

    }

    private void ChangeToBaseColor()
    {
        ChangeToBaseColor(.3f);
    }
    private void ChangeToBaseColor(float time)
    {
        lightMaterial.DOColor(baseColor, "_Color", time);
        lightMaterial.DOFloat(0, "_Blend", time);

        if (arrow)
        {
            arrowMaterial.DOFloat(0, "_BlendValue", time);
        }
    }
}
