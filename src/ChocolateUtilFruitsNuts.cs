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
        int index = Random.Range(0, fruitsNutsInside.Length);
        if(!fruitsNutsInside[index].IsEmpty())
        {
            fruitsNutsInside[index].MoveFruitNut(hintHeight, hintDuration);
        }
    }

    public void RespawnFruitsNuts()
    {
        foreach(ChocolateFruitNutHolder obj in fruitsNutsInside)
        {
            if(obj.IsEmpty() || obj.IsEmptySlot())
            {
                obj.Respawn();
            }
        }
    }

    public bool RemoveFruitNut(Transform fruitNut)
    {
        foreach(ChocolateFruitNutHolder util in fruitsNutsInside)
        {
            if(util.GetFruitNut() == fruitNut)
            {
                util.RemoveFruitNut();
                return true;
            }
        }
        return false;
    }

    public bool PutInside(Transform fruitNut)
    {
        foreach (ChocolateFruitNutHolder util in fruitsNutsInside)
        {
            if(util.IsEmpty())
            {
                util.Add(fruitNut);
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
            if (machine.GetChocolate().GetNumberOfFruitsNuts() < 20)
            {
                Vector3 machineHeadPosition = fruitsNutHead.MyTransform.position;
                Transform closestFruitNut = null;
                float distance = float.MaxValue;
                foreach(ChocolateFruitNutHolder util in fruitsNutsInside)
                {
                    if(!util.IsEmpty())
                    {
                        Transform utilFruitNut = util.GetFruitNut();
                        float fruitNutDistance = (utilFruitNut.position - machineHeadPosition).sqrMagnitude;
                        if (fruitNutDistance < distance)
                        {
                            distance = fruitNutDistance;
                            closestFruitNut = utilFruitNut;
                        }
                    }
                }

                if(closestFruitNut)
                {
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
