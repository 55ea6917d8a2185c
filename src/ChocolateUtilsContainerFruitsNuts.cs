/*
 * Fruit-and-nut station that starts and stops the conveyor together with the container and refills
 * every tray when enabled.
 */
using UnityEngine;

public class ChocolateUtilsContainerFruitsNuts : ChocolateUtilsContainer
{
    [SerializeField]
    private ChocolateFruitsNutsConveyor conveyor;
    [SerializeField]
    private ChocolateLever lever;

    public override void Enable()
    {
        base.Enable();
        conveyor.Enable();
        foreach (ChocolateUtilFruitsNuts util in utils)
        {
            util.RespawnFruitsNuts();
        }
    }

    private void Switch()
    {
        conveyor.Switch();
    }

    public override void Disable()
    {
        base.Disable();
        conveyor.Disable();
    }

    protected override void Hint()
    {
        foreach (ChocolateUtilFruitsNuts util in utils)
        {
            if (util.IsEnabled())
            {
                // Values 51 to 99 pass, so the lever swings on 49 of 100 hints; only the first
                // enabled tray shows a hint.
                if (Random.Range(0, 100) > 50)
                {
                    lever.Activate();
                }
                util.ShowHint();
                break;
            }
        }
    }

    public void RemoveFruitNut(Transform fruitNut)
    {
        // Stops at the first enabled tray that held the item.
        foreach (ChocolateUtilFruitsNuts util in utils)
        {
            if (util.IsEnabled())
            {
                if (util.RemoveFruitNut(fruitNut))
                {
                    break;
                }
            }
        }
    }
}
