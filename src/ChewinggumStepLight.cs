/*
 * Blinks a material by tweening its _BlendValue up to 1 and back to 0, each half taking
 * blinkDuration. TurnOn and TurnOff chain each other without end once started after startTime.
 */
using UnityEngine;
using DG.Tweening;

public class ChewinggumStepLight : MonoBehaviour
{
    [SerializeField]
    private float startTime;
    [SerializeField]
    private float blinkDuration;
    [SerializeField]
    private bool autoStart = true;

    private Renderer renderer;

    #region Init
    void Awake()
    { 
        renderer = GetComponent<Renderer>();
    }

    void Start()
    {
        if (autoStart)
        {
            StartLight();
        }
    }
    #endregion

    #region Interface
    public void StartLight()
    {
        // The delay is startTime, so lights with different values blink out of step.
        Invoke("TurnOn", startTime);
    }
    #endregion

    #region Internal
    void TurnOn()
    {
        renderer.material.DOFloat(1f, "_BlendValue", blinkDuration)
            .OnComplete(TurnOff);
    }

    void TurnOff()
    {
        renderer.material.DOFloat(0f, "_BlendValue", blinkDuration)
            .OnComplete(TurnOn);
    }
    #endregion
}
