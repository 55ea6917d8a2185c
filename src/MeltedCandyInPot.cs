/*
 * Lets the player drag the pot and pour it. When a drag stops or a touch occurs, a ray from the
 * current touch is tested against the release detector. On a hit, the pot tweens into the pour
 * pose and raises onPourStart; on a miss after a drag, it tweens back to the desk position saved
 * in Start. Collider and drag stay disabled while the pot is away. After pouring,
 * MovePotBack(false) and RotatePotBack are called together: the move raises onMoveBack when done,
 * and the rotation hides and resets the liquid.
 */
using UnityEngine;
using DG.Tweening;
using ZenvoRix;

public class MeltedCandyInPot : MonoBehaviour
{
    public delegate void MeltedCandyHandler();
    public event MeltedCandyHandler onPourStart;
    public event MeltedCandyHandler onDragStart;
    public event MeltedCandyHandler onMoveBack;

    [SerializeField] private Collider meltedCandyReleaseDetector;
    [SerializeField] private Transform potPourPosition;
    [SerializeField] private LiquidInPot liquid;

    private Transform thisTransform;
    private Collider thisCollider;
    private DPDragOnPlane drag;

    private Vector3 potPositionOnDesk;
    private Quaternion potRotationOnDesk;

    private DPRaycastReceiver touch;

    void Start()
    {
        thisTransform = GetComponent<Transform>();
        // Desk pose is recorded once and used by every return tween.
        potPositionOnDesk = thisTransform.localPosition;
        potRotationOnDesk = thisTransform.localRotation;

        thisCollider = GetComponent<Collider>();
        drag = GetComponent<DPDragOnPlane>();

        touch = GetComponent<DPRaycastReceiver>();
        // touch is used without a null check, unlike drag, so this object must carry a
        // DPRaycastReceiver.
        touch.OnTouching += HandleOnTouching;

        if (drag != null)
        {
            drag.OnDragStart += HandleOnDragStart;
            drag.OnDragStop += HandleOnDragStop;
        }
    }

    private void HandleOnDragStart(DPDrag drag)
    {
        WinegumScene.Instance.winegumSoundPlayer.Play("JarSelected");

        if (onDragStart != null)
        {
            onDragStart();
        }
    }

    private void HandleOnTouching(DPRaycastHit touch)
    {
        // A touch pours only if there is an active drag touch over the detector, because
        // IsPotOnShaper reads drag.currentTouch.
        if (IsPotOnShaper())
        {
            PoolTheLiquidInShaper();
        }
    }

    void HandleOnDragStop(DPDrag drag)
    {
        if (IsPotOnShaper())
        {
            PoolTheLiquidInShaper();
        }
        else
        {
            MovePotBack(true);
        }
    }

    public void Enable()
    {
        thisCollider.enabled = true;
        drag.enabled = true;
    }

    private bool IsPotOnShaper()
    {
        if (drag.currentTouch != null)
        {
            // Builds the ray from Camera.main through the touch's screen position. Only the
            // detector collider is tested, up to 200 units away.
            Ray cursorRay = Camera.main.ScreenPointToRay(drag.currentTouch.touchPosition);
            RaycastHit hit;

            if (meltedCandyReleaseDetector.Raycast(cursorRay, out hit, 200f))
            {
                return true;
            }
        }

        return false;
    }

    private void PoolTheLiquidInShaper()
    {
        // Dragging is stopped before the tweens start, so the drag does not fight the DOMove.
        drag.StopDragging();

        thisCollider.enabled = false;
        drag.enabled = false;
        
        // Both 0.5 s tweens run at the same time. The target's world position is used, but its
        // local rotation is copied as this pot's local rotation.
        thisTransform
            .DOMove(potPourPosition.position, 0.5f);
        thisTransform
            .DOLocalRotate(potPourPosition.localRotation.eulerAngles, 0.5f);

        if (onPourStart != null)
        {
            onPourStart();
        }
    }

    public void MovePotBack(bool reEnable)
    {
        WinegumScene.Instance.winegumSoundPlayer.Play("JarPutBack");
        thisCollider.enabled = false;
        drag.enabled = false;

        // reEnable true is used after a drop that missed, and restores dragging when the move
        // completes. false is used after pouring; it leaves the pot locked and notifies listeners
        // instead.
        thisTransform
            .DOLocalMove(potPositionOnDesk, 0.5f)
            .OnComplete(
            () =>
            {
                if (reEnable)
                {
                    thisCollider.enabled = true;
                    drag.enabled = true;
                }
                else
                {
                    if (onMoveBack != null)
                    {
                        onMoveBack();
                    }
                }
            });
    }

    public void RotatePotBack()
    {
        // The liquid is hidden at once, before the 0.4 s rotation finishes.
        liquid.MyTransform.localScale = Vector3.zero;

        thisTransform
            .DOLocalRotate(potRotationOnDesk.eulerAngles, 0.4f)
            .OnComplete(() => 
            {
                // Undoes the reparenting to the pot, so Reset's restored localPosition applies
                // relative to the pot's parent.
                liquid.transform.parent = transform.parent;
                liquid.Reset();
            });
    }
}
