/*
 * Places winegums into a basket one at a time: each call claims the first empty BasketSlot,
 * parents the winegum to it and tweens it onto the slot, then slides the whole basket left and
 * plays the BasketMove sound. A counter kept apart from the slot states raises OnBasketFull when
 * it reaches six.
 */
using UnityEngine;
using DG.Tweening;

public class BasketForWinegum : MonoBehaviour
{
    public delegate void BasketEvent();
    public event BasketEvent OnBasketFull;

    [SerializeField] private BasketSlot[] basketSlots;
    private int winegumNumberInBasket = 0;
    private Transform _transform;

    /// <summary>
    /// Puts the winegum on empty slot.
    /// </summary>
    /// <param name="winegum">Winegum.</param>
    public void PutWinegumOnEmptySlot(Winegum winegum)
    {
        // Slots fill in array order; when none is empty the loop ends without placing, counting,
        // moving or playing anything.
        for (int i = 0; i < basketSlots.Length; i++)
        {
            if (basketSlots[i].GetState() == BasketSlot.State.empty)
            {
                winegum.MyTransform.parent = basketSlots[i].transform;
                basketSlots[i].SetState(BasketSlot.State.full);
                winegum.MyTransform.DOScale(Vector3.one, 0.4f);
                winegum.MyTransform.DOLocalMove(Vector3.zero, 0.4f);
                winegum.GetCollider().enabled = false;
                winegumNumberInBasket++;
                // Each placement steps the basket 0.8 units left of where it is now over 0.5 s, so
                // six placements move it 4.8 units if each step ends before the next call.
                MyTransform.DOMoveX(MyTransform.position.x - 0.8f, 0.5f);
                WinegumScene.Instance.winegumSoundPlayer.Play(Sounds.BasketMove);
                // Fires only when the count equals exactly six; the counter is never reset here,
                // so a seventh placement, if a slot is free, does not fire it again.
                if (winegumNumberInBasket == 6)
                {
                    if (OnBasketFull != null)
                    {
                        OnBasketFull();
                    }
                }
                break;
            }
        }
    }

    public Transform MyTransform
    {
        get
        {
            if (_transform == null)
            {
                _transform = GetComponent<Transform>();
            }
            return _transform;
        }
    }

}
