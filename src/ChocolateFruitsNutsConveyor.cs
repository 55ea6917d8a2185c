/*
 * Runs a conveyor that shows one fruit-and-nut tray at a time in a middle slot and swaps it for
 * the next whenever the lever is pulled. Enable shuffles every tray into a queue and brings the
 * first one forward. Each Switch sends the current tray along a path to the end point, snaps it
 * back to the waiting point and re-enqueues it behind the others, while the next tray travels in.
 * The queue, the current tray and the busy flag are shared across these steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class ChocolateFruitsNutsConveyor : MonoBehaviour
{
    [SerializeField]
    private ChocolateLever lever;
    [SerializeField]
    private Transform waitingPoint;
    [SerializeField]
    private Transform waitingToMiddle;
    [SerializeField]
    private Transform middlePoint;
    [SerializeField]
    private Transform middleToEnd;
    [SerializeField]
    private Transform endPoint;
    [SerializeField]
    private float moveSpeed;
    [SerializeField]
    private ChocolateUtilFruitsNuts[] fruitNutUtils;
    [SerializeField]
    private LayerMask customisationLayer;

    /// <summary>
    /// The tray in the middle slot; it stays set after the first move, so every later Switch has
    /// one to send back.
    /// </summary>
    private ChocolateUtilFruitsNuts currentFruitNut;
    private Queue<ChocolateUtilFruitsNuts> fruitNutQueue =  new Queue<ChocolateUtilFruitsNuts>();
    private bool isEnabled;
    /// <summary>
    /// True only while a tray travels in to the middle; the outgoing move does not set it, so the
    /// two moves can overlap.
    /// </summary>
    private bool isBusy;

    void Awake()
    {
        lever.OnLeverPulled += Switch;
    }

    void OnDestroy()
    {
        lever.OnLeverPulled -= Switch;
    }

    public void Enable()
    {
        isEnabled = true;
        // Every tray is parked at the waiting point and hidden before the new order is built, so
        // leftovers from a previous run do not stay in view.
        fruitNutQueue.Clear();
        foreach(ChocolateUtilFruitsNuts util in fruitNutUtils)
        {
            util.MyTransform.position = waitingPoint.position;
            util.Disable();
        }
        {
            // Random draws without replacement give a fresh order, e.g. A, B, C may queue as B, A,
            // C; each tray appears exactly once.
            List<ChocolateUtilFruitsNuts> tempFruitsNuts = new List<ChocolateUtilFruitsNuts>(fruitNutUtils);
            while(tempFruitsNuts.Count > 0)
            {
                int randomIndex = Random.Range(0, tempFruitsNuts.Count);
                fruitNutQueue.Enqueue(tempFruitsNuts[randomIndex]);
                tempFruitsNuts.RemoveAt(randomIndex);
            }
            MoveNextFruitNut();
        }
    }

    public void Switch()
    {
        if (!isBusy)
        {
            if(currentFruitNut)
            {
                // The current tray is sent back first, so it is re-enqueued behind the trays that
                // are already waiting.
                MoveBack(currentFruitNut);
                MoveNextFruitNut();
            }
            ChocolateSounds.Play("FruitNutLever");
        }
    }

    public void Disable()
    {
        isEnabled = false;
        foreach (ChocolateUtilFruitsNuts util in fruitNutUtils)
        {
            util.MyTransform.DOComplete();
        }
        // The queue is cleared after the tweens are finished, so anything their completion
        // callbacks add is dropped as well.
        fruitNutQueue.Clear();
    }

    private void MoveNextFruitNut()
    {
        if(fruitNutQueue.Count > 0 && isEnabled)
        {
            isBusy = true;
            currentFruitNut = fruitNutQueue.Dequeue();

            Collider[] colliders = currentFruitNut.GetComponentsInChildren<Collider>();
            foreach (Collider col in colliders)
            {
                // Only colliders whose layer bit is set in the mask are touched; a collider on
                // layer 8 is enabled only if bit 256 is set.
                if (col && (customisationLayer.value & (1 << col.gameObject.layer)) != 0)
                {
                    col.enabled = true;
                }
            }
            currentFruitNut.Enable();
            MoveToTheMiddle(currentFruitNut);
        }
    }

    private void MoveToTheMiddle(ChocolateUtilFruitsNuts fruitNutToMove)
    {
        Vector3[] path = new Vector3[2] { waitingToMiddle.localPosition, middlePoint.localPosition };
        // Switch is accepted again only once the incoming tray reaches the middle.
        fruitNutToMove.MyTransform.DOLocalPath(path, moveSpeed).OnComplete(() => {
            isBusy = false;
        });
    }

    private void MoveBack(ChocolateUtilFruitsNuts fruitNutToMove)
    {
        fruitNutToMove.Disable();

        Collider[] colliders = fruitNutToMove.GetComponentsInChildren<Collider>();
        foreach (Collider col in colliders)
        {
            if (col && (customisationLayer.value & (1 << col.gameObject.layer)) != 0)
            {
                col.enabled = false;
            }
        }
        MoveToEndPoint(fruitNutToMove);
    }

    private void MoveToEndPoint(ChocolateUtilFruitsNuts fruitNutToMove)
    {
        Vector3[] path = new Vector3[2] { middleToEnd.localPosition, endPoint.localPosition };
        fruitNutToMove.MyTransform.DOLocalPath(path, moveSpeed).OnComplete(() =>
        {
            // Once it reaches the end, the tray jumps back to the waiting point and joins the back
            // of the queue.
            MoveToStartPoint(fruitNutToMove);
        });
    }

    private void MoveToStartPoint(ChocolateUtilFruitsNuts fruitNutToMove)
    {
        fruitNutToMove.MyTransform.position = waitingPoint.position;
        fruitNutQueue.Enqueue(fruitNutToMove);
    }
}
