/*
 * Drives one hand, left or right, that carries winegums between a selection board and a machine
 * release plane. Start parks it at the hide point, and after 0.5s PutWinegumOnBoard places the
 * hand's child winegum in an empty board slot. Holding a touch on a winegum for more than 0.15s
 * locks it and runs GetWinegum, which reaches the hand model to the gum, takes it and raises
 * OnWinegumSelected. Ending the drag over this side's release plane, or calling PutWinegumToPoint,
 * drops the gum with gravity, hides the hand and raises OnWinegumReleased.
 */
using DG.Tweening;
using UnityEngine;

public class HandSelector : MonoBehaviour
{    
    //0 is left hand
    //1 is right hand
    public HandType handType;

    //0 is left hand
    //1 is right hand
    public enum HandType
    {
        Left =0,
        Right =1
    }

    public delegate void handEvent(HandSelector hand);

    /// <summary>
    /// Raised once the hand model has returned with the gum after GetWinegum.
    /// </summary>
    public event handEvent OnWinegumSelected;
    public event handEvent OnWinegumReleased;

    [SerializeField]
    private Transform Hand;
    [SerializeField]
    private Transform hidePoint;
    [SerializeField]
    private Renderer handRender;
    [SerializeField]
    private Transform initializePosition;
    [SerializeField]
    private SelectionArea selectionArea;

    [SerializeField]
    private SplashesControllInWinegum splash;
    [SerializeField]
    private Transform detectPoint;

    /// <summary>
    /// Local rest position of the hand model, captured in Start; every reach tween returns the
    /// model here.
    /// </summary>
    Vector3 handModelStartPosition;
    ZenvoRix.DPRaycastReceiver touch;
    ZenvoRix.DPDragOnPlane drag;
    Transform thisTransform;
    Collider thisCollider;
    /// <summary>
    /// True from the start of a pickup until Show or ReleaseCandyToSelectionArea clears it; while
    /// it is set, touches cannot start another pickup.
    /// </summary>
    bool isGetingWinegum = false;

    Winegum winegumInControl;
    /// <summary>
    /// True only between the handover to the hand and the drop; HandleOnDragStop ignores releases
    /// without it.
    /// </summary>
    bool isWinegunInHand = false;

    /// <summary>
    /// Where Show flies the hand back to: the initialize position at first, then the held gum's
    /// spot at the hand's height, as stored by Hide.
    /// </summary>
    Vector3 lastPointInScreen = Vector3.zero;
    private bool isTimerStart = false;
    private float timer;

    bool disableDrag;
    /// <summary>
    /// Makes PutWinegumOnBoard run once, whether it is reached by the delayed Invoke or by
    /// PutOneWinegumAsIntroAnimation.
    /// </summary>
    bool isSceneLoaded;
    bool isSplashPlayed = false;
    // Start is called before the first frame update
    void Start()
    {
        ZenvoRix.DPRaycaster.detectMove = true;

        drag = GetComponentInChildren<ZenvoRix.DPDragOnPlane>();
        touch = GetComponentInChildren<ZenvoRix.DPRaycastReceiver>();
        thisTransform = GetComponent<Transform>();
        thisCollider = GetComponent<Collider>();
        touch.OnTouch += HandleOnTouch;
        touch.OnTouching += HandleOnTouching;
        drag.OnDragStop += HandleOnDragStop;

        thisTransform.position = hidePoint.position;
        thisTransform.rotation = initializePosition.rotation;
        lastPointInScreen = initializePosition.position;
        handModelStartPosition = Hand.localPosition;

        // Invoke looks the method up by name, so renaming PutWinegumOnBoard would silently stop
        // the intro placement; the same holds for PlaySplashes further down.
        Invoke("PutWinegumOnBoard",0.5f);
    }
    
    private void HandleOnDragStop(ZenvoRix.DPDrag drag)
    {
        // A release only counts when a gum is held, the handover has finished and the touch ray
        // hits this side's release plane.
        if (winegumInControl != null && isWinegumOnMachineSlot() && isWinegunInHand)
        {
            PutDownWinegumUseGravity(winegumInControl);
            if (OnWinegumReleased != null)
            {
                OnWinegumReleased(this);
            }
        }
    }

    private void HandleOnTouching(ZenvoRix.DPRaycastHit touch)
    {        
        if (!isGetingWinegum)
        {
            Winegum winegum = RaycastWinegum();
            if (winegum != null)
            {
                if (!isTimerStart)
                {
                    isTimerStart = true;
                    timer = Time.time;
                }
            }
            else
            {
                isTimerStart = false;
            }
            
            // A null raycast clears the flag above, so this only reaches a real winegum. For
            // example, a hold that reaches a gum at t=2.00 starts the timer, and the first frame
            // after t=2.15 picks the gum up unless it is already locked; moving off the gum resets
            // the timer.
            if (isTimerStart && (Time.time - timer) > 0.15f &&
                !winegum.GetIsLocked())
            {
                //lock the winegum to prevent getting the others
                winegum.Lock();
                isGetingWinegum = true;
                if (winegumInControl == null)
                {
                    winegumInControl = winegum;                    
                }
                GetWinegum();
            }
        }
    }

    private void HandleOnTouch(ZenvoRix.DPRaycastHit touch)
    {
        // Each new touch clears the timer, so a pickup needs a fresh 0.15s hold.
        isTimerStart = false;
        timer = Time.time;
    }

    public void PutOneWinegumAsIntroAnimation()
    {
        PutWinegumOnBoard();
    }

    /// <summary>
    /// Reads winegumInControl's position, so a gum must still be referenced when this runs.
    /// </summary>
    public void Hide()
    {
        thisCollider.enabled = false;
        lastPointInScreen = winegumInControl.MyTransform.position.CopyChangeY(thisTransform.position.y);
        thisTransform.DOMoveX(hidePoint.position.x, 1);
    }

    /// <summary>
    /// If a gum is still referenced when the hand arrives, it is picked up again; otherwise the
    /// collider is re-enabled. isGetingWinegum clears at once, before the 1s flight ends.
    /// </summary>
    public void Show()
    {
        handRender.enabled = true;
        thisTransform.DORotate(initializePosition.rotation.eulerAngles, 1);
        thisTransform.DOMove(lastPointInScreen, 1).OnComplete(()=> 
        {
            if (winegumInControl!=null)
            {
                GetWinegum();
            }
            else
            {
                thisCollider.enabled = true;
            }            
        });
        isGetingWinegum = false;
    }

    public Winegum GetWinegumInHand()
    {
        return winegumInControl;
    }

    public void ReleaseCandyToSelectionArea()
    {
        winegumInControl = null;
        isGetingWinegum = false;
    }

    /// <summary>
    /// Returns null when there is no current touch. With no held gum it checks the touch ray, then
    /// a ray from the camera toward detectPoint, taking the first Winegum in array order, which
    /// RaycastAll does not sort by distance. With a held gum it only tests that gum's collider
    /// within 1000 units.
    /// </summary>
    Winegum RaycastWinegum()
    {
        if (drag.currentTouch != null)
        {
            Ray ray = Camera.main.ScreenPointToRay(drag.currentTouch.touchPosition);
            Vector3 dir = detectPoint.position - Camera.main.transform.position;

            if (winegumInControl == null)
            {
                RaycastHit[] raycastHits = Physics.RaycastAll(ray);
                for (int i = 0; i < raycastHits.Length; i++)
                {
                    if (raycastHits[i].transform.GetComponent<Winegum>() != null)
                    {
                        return raycastHits[i].transform.GetComponent<Winegum>();
                    }
                }

                raycastHits = Physics.RaycastAll(Camera.main.transform.position, dir);
                for (int i = 0; i < raycastHits.Length; i++)
                {
                    if (raycastHits[i].transform.GetComponent<Winegum>() != null)
                    {
                        return raycastHits[i].transform.GetComponent<Winegum>();
                    }
                }
            }
            else
            {
                RaycastHit hit;
                if (winegumInControl.GetCollider().Raycast(ray, out hit, 1000))
                {
                    return winegumInControl;
                }
            }
            return null;
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Matches by collider name, so renaming WinegumReleasePlaneL or WinegumReleasePlaneR in the
    /// scene stops releases for that side.
    /// </summary>
    bool isWinegumOnMachineSlot()
    {
        Ray ray = Camera.main.ScreenPointToRay(drag.currentTouch.touchPosition);
        RaycastHit[] raycastHits = Physics.RaycastAll(ray);
        for (int i = 0; i < raycastHits.Length; i++)
        {
            if (handType==HandType.Left)
            {
                if (raycastHits[i].collider.name== "WinegumReleasePlaneL")
                {
                    return true;
                }
            }
            else if(handType==HandType.Right)
            {
                if (raycastHits[i].collider.name == "WinegumReleasePlaneR")
                {
                    return true;
                }
            }
        }
        return false;
    }


    /// <summary>
    /// Needs winegumInControl set. The gum is made kinematic without gravity so physics cannot move
    /// it during the handover, and its board slot, if its parent is one, is marked empty.
    /// </summary>
    public void GetWinegum()
    {
        drag.StopDragging();
        thisCollider.enabled = false;

        winegumInControl.MyRigidbody.useGravity = false;
        winegumInControl.MyRigidbody.isKinematic = true;

        if (winegumInControl.transform.parent!=null)
        {
            SlotOnBoard slot = winegumInControl.transform.parent.GetComponent<SlotOnBoard>();
            if (slot!=null)
            {
                slot.SetEmpty();                
            }
        }        

        Vector3 handStartRotation = Hand.rotation.eulerAngles;
        Hand.DORotate(Hand.rotation.eulerAngles.CopyChangeZ(-90), 0.5f);

        // Under the gum's parent, the local move target is the gum's local position raised by half
        // its bounds height, for example 0.2 for a gum 0.4 tall.
        Hand.transform.parent = winegumInControl.MyTransform.parent;
        Hand.DOLocalMove(winegumInControl.transform.localPosition.CopyChangeY(winegumInControl.transform.localPosition.y + winegumInControl.GetBounds().size.y/2), 0.5f).OnComplete(() => {
            //This is the transaction between the hand and the machine
            WinegumScene.Instance.winegumSoundPlayer.Play("NozzleGetGum");

            // The gum goes under the hand model before the model returns, so it rides back with
            // it.
            winegumInControl.transform.parent = Hand;
            Hand.transform.parent = thisTransform;
            isWinegunInHand = true;

            Invoke("PlaySplashes",0.3f);
            Hand.DORotate(handStartRotation, 0.5f);
            Hand.DOLocalMove(handModelStartPosition, 0.5f).OnComplete(() =>
            {
                if (OnWinegumSelected!=null)
                {
                    OnWinegumSelected(this);            
                }
            });
        });
    }

    /// <summary>
    /// Reaches the hand model to a world point over 1s, then drops the gum with gravity, hides the
    /// hand and raises OnWinegumReleased while winegumInControl is still set.
    /// </summary>
    public void PutWinegumToPoint(Transform point)
    {
        Vector3 handStartRotation = Hand.rotation.eulerAngles;
        Hand.DORotate(Hand.rotation.eulerAngles.CopyChangeZ(-90), 0.5f);

        Hand.DOMove(point.position, 1).OnComplete(() => 
        {
            winegumInControl.MyRigidbody.isKinematic = false;
            winegumInControl.MyRigidbody.useGravity = true;
            WinegumScene.Instance.winegumSoundPlayer.Play("NozzlePutGumDown");

            winegumInControl.transform.parent = null;
            isWinegunInHand = false;
            Hide();
            if (OnWinegumReleased != null)
            {
                OnWinegumReleased(this);
            }

            Hand.DORotate(handStartRotation, 0.5f);
            Hand.DOLocalMove(handModelStartPosition, 0.5f).OnComplete(() =>
            {
            });
        });
    }

    public void PutWinegumOnBoard()
    {
        if (!isSceneLoaded)
        {
            isSceneLoaded = true;
            // The winegum to place is whichever Winegum component sits under this hand in the
            // hierarchy.
            winegumInControl = GetComponentInChildren<Winegum>();

            SlotOnBoard slot = selectionArea.GetEmptySlotOnBoard();
            // The slot is marked full before the hand moves, so it is taken at once.
            slot.SetFull();
            thisTransform.DOMove(initializePosition.position, 1).OnComplete(() =>
            {
                Vector3 handStartRotation = Hand.rotation.eulerAngles;
                Hand.DORotate(Hand.rotation.eulerAngles.CopyChangeZ(-90), 0.5f);

                Hand.DOMove(slot.transform.position.CopyChangeY(slot.transform.position.y + winegumInControl.GetBounds().size.y/2), 1).OnComplete(() =>
                {
                    winegumInControl.transform.parent = slot.transform;

                    winegumInControl.transform.DOLocalMove(Vector3.zero, 0.2f).OnComplete(()=> 
                    {
                        WinegumScene.Instance.winegumSoundPlayer.Play("GumDropSurface");
                        // Cleared only after the 0.2s settle, so a later pickup starts with no
                        // held gum.
                        winegumInControl = null;
                    });
                    winegumInControl.transform.DOLocalRotate(winegumInControl.transform.localRotation.eulerAngles.CopyChangeXZ(0,0), 0.2f);

                    Hand.DORotate(handStartRotation, 0.5f);

                    Hand.DOLocalMove(handModelStartPosition, 0.5f).OnComplete(() =>
                    {
                        thisCollider.enabled = true;                        
                    });
                });
            });
        }
    }

    void PlaySplashes()
    {
        // Runs 0.3s after the handover, so the splash appears at the gum's position at that
        // moment, tinted with its current color.
        splash.MyTransform.position = winegumInControl.MyTransform.position;
        splash.SetColor(winegumInControl.GetCurrentColor());
        splash.Simulate();
    }

    void PutDownWinegumUseGravity(Winegum winegum)
    {
        winegum.MyRigidbody.isKinematic = false;
        winegum.MyRigidbody.useGravity = true;

        // Unparented so it falls freely; winegumInControl is kept, and Hide then reads it.
        winegum.transform.parent = null;
        isWinegunInHand = false;
        Hide();
    }
}
