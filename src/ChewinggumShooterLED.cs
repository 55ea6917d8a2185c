/*
 * Fades an LED's _TintColor between normalColor and workingColor. StartWork and StopWork act only
 * when the working flag changes, and DOKill stops any running fade before the new one starts.
 */
using UnityEngine;
using DG.Tweening;

public class ChewinggumShooterLED : MonoBehaviour
{
    [SerializeField]
    private Color normalColor;
    [SerializeField]
    private Color workingColor;

    private Material led;
    private bool working;

    private Material LED
    {
        get
        {
            if (led == null)
            {
                // Fetched lazily, so StartWork works even before Start; Renderer.material gives
                // this object its own material instance.
                led = GetComponentInChildren<Renderer>().material;
            }
            return led;
        }
    }


    private void Start()
    {
        LED.SetColor("_TintColor", normalColor);
    }

    public void StartWork()
    {
        if (!working)
        {
            working = true;
            LED.DOKill();
            LED.DOColor(workingColor, "_TintColor", 0.3f);
        }
    }

    public void StopWork()
    {
        if (working)
        {
            working = false;
            LED.DOKill();
            LED.DOColor(normalColor, "_TintColor", 0.3f);
        }
    }
}
