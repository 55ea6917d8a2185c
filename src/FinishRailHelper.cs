/*
 * Gates the finish rail with arrows. Start sets the static needGumCustomized flag and turns the
 * arrows to the blocking pose with blend 1. The first AllowGumsPass clears the flag, turns the
 * arrows using passAngle, fades their blend to 0 and starts each arrow's step light; later calls
 * do nothing.
 */
using UnityEngine;
using DG.Tweening;

public class FinishRailHelper : MonoBehaviour
{
    /// <summary>
    /// Static, so other code can read it without a reference; each Start sets it back to true.
    /// </summary>
    public static bool needGumCustomized { get; private set; }

    [SerializeField]
    private float passAngle;
    [SerializeField]
    private float blockAngle;
    [SerializeField]
    private Transform[] arrows;



    private void Start()
    {
        needGumCustomized = true;
        BlockGum();
    }

    public void AllowGumsPass()
    {
        if (needGumCustomized)
        {
            needGumCustomized = false;
            AllowPass();
        }
    }

    private void BlockGum()
    {
        foreach (Transform arrow in arrows)
        {
            arrow.DOLocalRotate(arrow.localEulerAngles.CopyChangeX(blockAngle), 0.5f);
            arrow.GetComponent<Renderer>().material.DOFloat(1f, "_BlendValue", 0.5f);
        }
    }

    private void AllowPass()
    {

        foreach (Transform arrow in arrows)
        {
            arrow.DOLocalRotate(arrow.localEulerAngles.CopyChangeX(passAngle), 0.5f);
            arrow.GetComponent<Renderer>().material.DOFloat(0.0f, "_BlendValue", 0.5f);
            arrow.GetComponentInChildren<ChewinggumStepLight>().StartLight();
        }
    }
}
