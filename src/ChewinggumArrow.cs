/*
 * Lights an arrow when a candy that is not in the machine enters its trigger. Each change between
 * lit and unlit is reported to ChewinggumArrowManager, and the arrow turns itself off after
 * timeToDisappear unless the manager's OnEnabled event fires first.
 */
using UnityEngine;
using DG.Tweening;

public class ChewinggumArrow : MonoBehaviour {

    private ChewinggumArrowManager manager;

    [SerializeField]
    private Renderer renderer;
    private Material material;

    private float fadeInDuration;
    private float timeToDisappear;

    public void Initialise(ChewinggumArrowManager _manager, float _fadeInDuration, float _timeToDisappear)
    {
        manager = _manager;
        manager.OnEnabled += OnAllEnabled;
        fadeInDuration = _fadeInDuration;
        timeToDisappear = _timeToDisappear;
        material = renderer.material;

        // Starting dark also reports one ArrowDisabled, so the manager's count starts at minus the
        // number of arrows.
        Disable();

    }

    private void OnTriggerEnter(Collider col)
    {
        Candy candy = col.GetComponent<Candy>();

        if(candy != null && !candy.IsInMachine)
        {
            Enable();
        }
        
    }

    void Enable()
    {
        ChewinggumSounds.Play("ArrowLightup");

        manager.ArrowEnabled();
        // Turning the collider off stops a lit arrow from counting twice until Disable turns it
        // back on.
        GetComponent<Collider>().enabled = false;
        material.DOFloat(1.0f, "_BlendValue", fadeInDuration);
        CancelInvoke("Disable");
        Invoke("Disable", timeToDisappear);
    }

    public void Disable()
    {
        manager.ArrowDisabled();
        GetComponent<Collider>().enabled = true;
        material.DOFloat(0.0f, "_BlendValue", fadeInDuration);
        CancelInvoke("Disable");
    }

    private void OnAllEnabled()
    {
        CancelInvoke("Disable");
    }
}
