/*
 * Speeds things up while held. A touch on this object records that finger, shows the speed-up
 * texture, plays the click and fast conveyor sounds and raises OnSpeedUp. When that same finger is
 * released anywhere, it shows the other texture, stops the fast sound and raises OnSpeedDown.
 */
using UnityEngine;
using ZenvoRix;

public class SpeedUpButton : MonoBehaviour
{
    public delegate void SpeedUpEvent();

    public event SpeedUpEvent OnSpeedUp;
    public event SpeedUpEvent OnSpeedDown;

    [SerializeField] Renderer speedTexture;
    [SerializeField] Texture2D speedUpTexture, speedDownTexture;

    DPRaycastReceiver touch;
    DPTouch currentTouch;

    void Start()
    {
        touch = GetComponent<DPRaycastReceiver>();
        touch.OnTouch += HandleOnTouch;
        // Listens to the global touch-up event rather than this object's own, so lifting the
        // finger after sliding off the button still ends the speed-up.
        DPTouchEventSender.Instance.OnTouchUp += HandleOnReleaseAnywhere;
    }

    void HandleOnReleaseAnywhere(DPTouch releaseTouch)
    {
        if (currentTouch == null)
            return;
        // Releases by other fingers are ignored, so a second finger lifting elsewhere does not
        // cancel the hold.
        if (currentTouch.fingerId == releaseTouch.fingerId)
        {

            WinegumScene.Instance.winegumSoundPlayer.Stop("ConveyorFast");
            PlayOffEffect();
            if (OnSpeedDown != null)
                OnSpeedDown();
            currentTouch = null;
        }
    }

    void HandleOnTouch(DPRaycastHit touch)
    {
        currentTouch = touch.touch;
        PlayOnEffect();
        WinegumScene.Instance.winegumSoundPlayer.Play("SpeedUpButtonClick");
        WinegumScene.Instance.winegumSoundPlayer.Play("ConveyorFast");
        if (OnSpeedUp != null)
            OnSpeedUp();
    }

    void PlayOnEffect()
    {
        speedTexture.material.mainTexture = speedUpTexture;
    }

    void PlayOffEffect()
    {
        speedTexture.material.mainTexture = speedDownTexture;

    }

    void OnDestroy()
    {
        // The global sender may already be destroyed during teardown, so it is checked before
        // unsubscribing.
        if (DPTouchEventSender.Instance != null)
            DPTouchEventSender.Instance.OnTouchUp -= HandleOnReleaseAnywhere;
    }
}
