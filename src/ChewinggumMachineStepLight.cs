/*
 * Makes a light blink forever by fading its material's _TintColor between startColor and litColor.
 * Each fade lasts blinkDuration and starts the other fade when it completes.
 */
using UnityEngine;
using DG.Tweening;

public class ChewinggumMachineStepLight : MonoBehaviour {
    

    [SerializeField]
    private float startTime;
    [SerializeField]
    private float blinkDuration;
    [SerializeField]
    private Color startColor;
    [SerializeField]
    private Color litColor;


    private Renderer renderer;


    private void Awake()
    {
        renderer = GetComponent<Renderer>();
    }

    // Use this for initialization
    void Start()
    {
        TurnOff();
        // startTime sets when TurnOn is first invoked, on top of the cycle that TurnOff's
        // completion starts.
        Invoke("TurnOn", startTime);
    }

    void TurnOn()
    {   
        renderer.DOKill();
        renderer.material.DOColor(litColor, "_TintColor", blinkDuration).OnComplete(TurnOff);
    }

    void TurnOff()
    {
        renderer.material.DOColor(startColor, "_TintColor", blinkDuration).OnComplete(TurnOn);
    }
	
}
