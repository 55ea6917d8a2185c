/*
 * Spins the board about its local up axis at rotateSpeed degrees per second, starting when the
 * scene starts. It also places winegums into its child slots. PutWinegumOn parents a winegum to
 * the first empty slot and tweens it into place over one second. When the tween completes, it
 * enables the done button and hands control back to the hand.
 */
using UnityEngine;
using DG.Tweening;

public class RotateBoard : MonoBehaviour
{

    public delegate void RotateBoardEvent();

    public event RotateBoardEvent winegumPutBack;

    [SerializeField] WinegumFinishButton doneButton;

    SlotOnBoard[] slots;
    bool isRotatingStart = false;
    float rotateSpeed = 18;

    void Start()
    {
        // The slots are gathered once here, so the slot lookups see only the children present at
        // Start.
        slots = GetComponentsInChildren<SlotOnBoard>();
        StartRotating();
    }

    void FixedUpdate()
    {
        if (isRotatingStart == true)
            transform.Rotate(Vector3.up * Time.fixedDeltaTime * rotateSpeed, Space.Self);
    }

    public void SetRotateSpeed(float speed)
    {
        rotateSpeed = speed;
    }

    public void PutWinegumOn(Winegum winegum, HandSelector hand)
    {
        for (int i = 0; i < slots.Length; i++)
        {
            if (slots[i].GetState() == SlotOnBoard.State.empty)
            {
                winegum.MyTransform.parent = slots[i].transform;
                // The collider stays a trigger while the winegum is tweened and is made solid
                // again in the completion callback.
                winegum.ChangeColliderTrigger(true);
                winegum.MyTransform.DOScale(Vector3.one, 1);
                winegum.MyTransform.DOLocalRotate(Vector3.zero, 1);
                winegum.MyTransform.DOLocalMove(Vector3.zero, 1).OnComplete(() =>
               {
                   if (!doneButton.GetIsEnabled())
                       doneButton.Enable();

                   hand.GetComponent<Collider>().enabled = true;
                   hand.ReleaseCandyToSelectionArea();
                   winegum.ChangeColliderTrigger(false);
                   winegum.UnLock();
               });
                // The slot is marked full at once rather than in the callback, so a second call
                // during the tween takes the next empty slot. If no slot is empty, nothing
                // happens.
                slots[i].SetFull();
                break;
            }
        }
    }

    public void StartRotating()
    {
        if (!isRotatingStart)
            isRotatingStart = true;
    }

    public SlotOnBoard GetEmptySlot()
    {
        for (int i = 0; i < slots.Length; i++)
        {
            if (slots[i].GetState() == SlotOnBoard.State.empty)
            {
                return slots[i];
            }
        }
        return null;
    }
}
