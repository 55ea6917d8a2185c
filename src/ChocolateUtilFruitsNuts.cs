/*
 * Tray of fruit and nut holders that the fruit-and-nut head takes items from and returns them to.
 * Lookups scan the holders in array order and act on the first match. When the machine enters
 * interaction range, an empty head takes the nearest stocked item, while a loaded head gives its
 * item back to the first empty holder.
 */
using UnityEngine;

public class ChocolateUtilFruitsNuts : ChocolateUtil
{
    [SerializeField]
    private ChocolateFruitNutHolder[] fruitsNutsInside; 
    private Collider hintFruitNut;
    private float hintHeight = 1f;
    private float hintDuration = 0.2f;

    public void ShowHint()
    {
        // The chosen holder may be empty, in which case no hint shows this time.
        int index = Random.Range(0, fruitsNutsInside.Length);
        if(!fruitsNutsInside[index].IsEmpty())
        {
            fruitsNutsInside[index].MoveFruitNut(hintHeight, hintDuration);
        }
    }

    public void RespawnFruitsNuts()
    {
        foreach(ChocolateFruitNutHolder holder in fruitsNutsInside)
        {
            // A holder reporting either empty state is refilled.
            if(holder.IsEmpty() || holder.IsEmptySlot())
            {
                holder.Respawn();
            }
        }
    }

    public bool RemoveFruitNut(Transform fruitNut)
    {
        foreach(ChocolateFruitNutHolder holder in fruitsNutsInside)
        {
            if(holder.GetFruitNut() == fruitNut)
            {
                holder.RemoveFruitNut();
                return true;
            }
        }
        return false;
    }

    public bool PutInside(Transform fruitNut)
    {
        foreach (ChocolateFruitNutHolder holder in fruitsNutsInside)
        {
            if(holder.IsEmpty())
            {
                holder.Add(fruitNut);
                return true;
            }
        }
        return false;
    }

    protected override void MachineEnteredInteractRange()
    {
        base.MachineEnteredInteractRange();

        ChocolateMachineFruitsNutsHead fruitsNutHead = head as ChocolateMachineFruitsNutsHead;
        if(fruitsNutHead.GetFruitNut() == null)
        {
            // No pickup once the chocolate already carries 20 items.
            if (machine.GetChocolate().GetNumberOfFruitsNuts() < 20)
            {
                Vector3 machineHeadPosition = fruitsNutHead.MyTransform.position;
                Transform closestFruitNut = null;
                float distance = float.MaxValue;
                foreach(ChocolateFruitNutHolder holder in fruitsNutsInside)
                {
                    if(!holder.IsEmpty())
                    {
                        Transform fruitNut = holder.GetFruitNut();
                        // Squared distance is enough to find the nearest item.
                        float fruitNutDistance = (fruitNut.position - machineHeadPosition).sqrMagnitude;
                        if (fruitNutDistance < distance)
                        {
                            distance = fruitNutDistance;
                            closestFruitNut = fruitNut;
                        }
                    }
                }

                if(closestFruitNut)
                {
                    // AddFruitNut also clears the item from its holder through the container.
                    fruitsNutHead.AddFruitNut(closestFruitNut);
                }
            }
        }
        else
        {
            PutInside(fruitsNutHead.GetFruitNut());
            fruitsNutHead.RemoveFruitNut();
        }
    }
}
