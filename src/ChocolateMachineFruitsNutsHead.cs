/*
 * Machine head that carries one fruit or nut at a time and drops it onto the chocolate. While
 * dragged over the chocolate it can lift an item already placed there, but only after the same
 * item has stayed the nearest for a set time; it can also be handed an item through AddFruitNut.
 * When the base class raises its perform-action event, the held item is passed to the
 * customization holder at the hit position and the head moves back.
 */
using UnityEngine;
using DG.Tweening;

public class ChocolateMachineFruitsNutsHead : ChocolateMachineHead
{
    [SerializeField]
    private LayerMask candyLayerMask;
    [SerializeField]
    private Transform grabPoint;

    private Transform fruitNut;
    private Collider closestCollider;
    private Transform closestFruitNut;
    [SerializeField]
    private float timeToFocusOnChocolate = 1.5f;
    /// <summary>
    /// A negative value means the focus timer has not started.
    /// </summary>
    private float timer = -1;

    void Awake()
    {
        OnPerformAction += PerformAction;
    }

    void OnDestroy()
    {
        OnPerformAction -= PerformAction;
    }

    protected override void OnDragging()
    {
        if (isInChocolateRange)
        {
            if (!fruitNut)
            {
                Transform tempFruitNut = chocolateCustomizationHolder.GetClosestFruitNut(MyTransform.position);
                if(tempFruitNut)
                {
                    if(timer < 0)
                    {
                        timer = Time.time;
                    }
                    else
                    {
                        // A pickup needs the same nearest item on consecutive checks: a new
                        // nearest item restarts the timer, and only after timeToFocusOnChocolate
                        // (1.5 s by default) without change is it lifted.
                        if(tempFruitNut == closestFruitNut)
                        {
                            if(Time.time - timer > timeToFocusOnChocolate)
                            {
                                timer = Time.time;
                                chocolateCustomizationHolder.EnableFruitNut(closestFruitNut);
                                AddFruitNut(closestFruitNut);
                                closestFruitNut = null;
                            }
                        }
                        else
                        {
                            timer = Time.time;
                            closestFruitNut = tempFruitNut;
                        }
                    }
                }
            }
        }
        else
        {
            // Leaving the chocolate range drops any focus in progress.
            timer = -1;
            closestFruitNut = null;
        }       
    }

    protected override void OnDragEnd()
    {
        base.OnDragEnd();
        timer = -1;
        closestFruitNut = null;
    }

    private Collider GetClosest(Collider[] colliders, Vector3 position)
    {
        // Compares squared distances, which keeps the order without a square root; returns null
        // for an empty array.
        float minDistance = float.MaxValue;
        float dist;
        Collider result = null;
        foreach(Collider col in colliders)
        {
            dist = (col.transform.position - position).sqrMagnitude;
            if(dist < minDistance)
            {
                minDistance = dist;
                result = col;
            }
        }

        return result;
    }

    protected void PerformAction(Vector3 position, Vector2 textCoord)
    {
        chocolateCustomizationHolder.AddFruitNut(position, fruitNut, 0.1f);
        machineArm.PutSplash(position);
        fruitNut = null;
        isReady = false;
        MoveBack();
        ChocolateSounds.Play("FruitNutDrop");
    }

    public override void Disable()
    {
        base.Disable();
        if(fruitNut)
        {
            fruitNut.DOKill();
            // The held item is parented to the grab point, so it is destroyed here rather than
            // left on the disabled head.
            Destroy(fruitNut.gameObject);
            fruitNut = null;
            isReady = false;
        }
    }

    public Transform GetFruitNut()
    {
        return fruitNut;
    }

    public void AddFruitNut(Transform newFruitNut)
    {
        isReady = true;
        fruitNut = newFruitNut;
        fruitNut.parent = grabPoint;
        // The item eases to the grab point in 0.2 s, then is cleared from whichever tray holder
        // still lists it.
        fruitNut.DOLocalMove(Vector3.zero, 0.2f);
        (utils as ChocolateUtilsContainerFruitsNuts).RemoveFruitNut(fruitNut.transform);
        ChocolateSounds.Play("FruitNutPickUp");
    }

    public void RemoveFruitNut()
    {
        // Only drops the reference; the caller decides what becomes of the object.
        fruitNut = null;
        isReady = false;
    }
}
