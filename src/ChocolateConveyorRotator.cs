/*
 * Spins the visual while a chocolate is inside this trigger and DOTween is animating that
 * chocolate's transform. The trigger callbacks track the chocolate, and Update turns the visual by
 * localRotationSpeed (degrees per second) scaled by frame time.
 */
using UnityEngine;
using DG.Tweening;

public class ChocolateConveyorRotator : MonoBehaviour
{
    [SerializeField] Vector3 localRotationSpeed;
    [SerializeField] Transform visual;

    Chocolate chocolate;

    private void OnTriggerEnter(Collider col)
    {
        Chocolate c = col.GetComponent<Chocolate>();
        if (c)
        {
            // Only the latest chocolate to enter is held. If a second one enters, the first one's
            // exit no longer matches and leaves the reference alone.
            chocolate = c;
        }
    }
    private void OnTriggerExit(Collider col)
    {
        Chocolate c = col.GetComponent<Chocolate>();
        if (c == chocolate)
        {
            chocolate = null;
        }
    }

    private void Update()
    {
        if (chocolate && DOTween.IsTweening(chocolate.MyTransform))
        {
            Quaternion rotationDifferential = Quaternion.Euler(localRotationSpeed * Time.deltaTime);
            visual.localRotation = visual.localRotation * rotationDifferential;
        }
    }
}
