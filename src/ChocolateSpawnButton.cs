/*
 * Turns touches on this object's DPRaycastReceiver into chocolate spawns, capped at six active
 * candies. Update makes the button blink except when six candies are active or when the spawner is
 * busy while its conveyor is free.
 */
using ZenvoRix;
using UnityEngine;

[RequireComponent(typeof(DPRaycastReceiver))]
public class ChocolateSpawnButton : MonoBehaviour
{
    [SerializeField]
    private ChocolatePutOnConveyor putOnConveyor;
    [SerializeField]
    private ChocolateButton button;
    [SerializeField]
    private Texture inactiveTexture;
    private bool isBlinking;

    private void Awake()
    {
        GetComponent<DPRaycastReceiver>().OnTouch += OnTouch;
        button.OnEnabled += ButtonPressed;
    }

    private void OnDestroy()
    {
        GetComponent<DPRaycastReceiver>().OnTouch -= OnTouch;
        button.OnEnabled -= ButtonPressed;
    }

    private void OnTouch(ZenvoRix.DPRaycastHit rayHit)
    {
        int activeCandies = CandyManager.GetAllActiveCandies().Count;
        // At six or more active candies, the short-circuit skips PutCandy. For example, with 5
        // active a successful spawn makes 6, so the button is deactivated with the inactive
        // texture.
        if (activeCandies < 6 && putOnConveyor.PutCandy() != null)
        {
            if (activeCandies == 5) button.Deactivate(inactiveTexture);
        }
    }

    private void ButtonPressed()
    {
        ChocolateSounds.Play("CenterButton");
    }

    private void Update()
    {
        if ((!putOnConveyor.IsConnectedConveyorBusy() && putOnConveyor.IsBusy()) || CandyManager.GetNumberOfActiveCandies() == 6)
        {
            // The blink state changes only on a transition, so StartBlinking and StopBlinking are
            // not called every frame.
            if (isBlinking)
            {
                isBlinking = false;
                button.StopBlinking();
            }
        }
        else
        {
            if (isBlinking == false)
            {
                isBlinking = true;
                button.StartBlinking();
            }
        }
    }
}
