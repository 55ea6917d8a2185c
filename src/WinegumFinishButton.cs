/*
 * Tracks the winegum a child detector reports on the suck node and swaps the button texture to
 * show whether it may be sent, which is once the gum is colored, sprinkled, tasted or shaped, or
 * after any earlier send. A touch on a qualifying gum plays the press animation, raises
 * GetWinegumForBasket with that gum and forgets it.
 */
using DG.Tweening;
using UnityEngine;

public class WinegumFinishButton : MonoBehaviour
{
    public event GetWinegumEvent GetWinegumForBasket;

    public delegate void GetWinegumEvent(Winegum winegum);

    [SerializeField]
    private Transform buttonModel;

    ZenvoRix.DPRaycastReceiver touch;

    Collider _collider;

    [SerializeField]
    private Renderer buttonRender;
    [SerializeField]
    private Texture2D enableTexture;
    [SerializeField]
    private Texture2D disableTexture;
    
    [SerializeField]
    private Collider WinegumDetector;

    private Winegum winegumOnSuckNode = null;

    private WinegumDetector winegumDetector;

    bool isEnabled = false;
    /// <summary>
    /// Set by the first send; after that every gum on the node qualifies whatever its flags.
    /// </summary>
    bool isFirstDone = false;

    // Start is called before the first frame update
    void Start()
    {
        touch = GetComponent<ZenvoRix.DPRaycastReceiver>();
        touch.OnTouch += HandleOnTouch;

        winegumDetector = GetComponentInChildren<WinegumDetector>();
        winegumDetector.OnWinegumDetected += HandleOnWinegumDetected;
        winegumDetector.OnWinegumRelease += HandleOnWinegumRelease;
    }

    private void HandleOnWinegumDetected(Winegum winegum)
    {
        winegumOnSuckNode = winegum;
        if (isFirstDone || winegumOnSuckNode.IsColored || winegumOnSuckNode.IsSprinkled || winegumOnSuckNode.IsTasted || winegumOnSuckNode.IsShaped)
        {
            buttonRender.material.mainTexture = enableTexture;
        }
        else
        {
            buttonRender.material.mainTexture = disableTexture;
        }
    }

    private void HandleOnWinegumRelease(Winegum winegum)
    {
        // Only the tracked gum leaving clears the reference, so another gum exiting cannot drop
        // it.
        if (winegumOnSuckNode==winegum)
        {
            winegumOnSuckNode = null;
        }
    }

    private void HandleOnTouch(ZenvoRix.DPRaycastHit touch)
    {
        // Without a tracked gum a touch does nothing, and because the texture does not block a
        // press by itself, the same test is repeated here.
        if (IsWinegumOnTheSuckNode())
        {
            if (isFirstDone || winegumOnSuckNode.IsColored || winegumOnSuckNode.IsSprinkled || winegumOnSuckNode.IsTasted || winegumOnSuckNode.IsShaped)
            {
                isFirstDone = true;
                WinegumScene.Instance.winegumSoundPlayer.Play("TransferButtonClick");
                GetWinegum();
            }
        }
    }

    public Collider MyCollider
    {
        get
        {
            if (_collider == null)
            {
                // The collider is looked up on first use and cached.
                _collider = GetComponent<Collider>();
            }
            return _collider;
        }
    }

    public void Enable()
    {
        isEnabled = true;
        MyCollider.enabled = true;
    }

    public bool GetIsEnabled()
    {
        return isEnabled;
    }

    void PlayButtonAni()
    {
        // The collider is off for the 0.2s dip and return, so presses cannot repeat mid-animation;
        // the model returns to the local origin, so it must rest there.
        MyCollider.enabled = false;
        buttonModel.DOLocalMove(buttonModel.localPosition.CopyChangeY(-0.1f), 0.1f).OnComplete(() =>
        {
            buttonModel.DOLocalMove(Vector3.zero, 0.1f).OnComplete(()=> { MyCollider.enabled = true; });
        });
    }

    bool IsWinegumOnTheSuckNode()
    {
        if (winegumOnSuckNode!=null)
        {
            return true;
        }
        return false;
    }

    void GetWinegum()
    {
        PlayButtonAni();
        if (GetWinegumForBasket!=null)
        {
            GetWinegumForBasket(winegumOnSuckNode);
        }
        // Cleared after raising so the same gum cannot be sent twice.
        winegumOnSuckNode = null;
    }
}
