/*
 * A touch switch that works only once until it is reset. The first touch disables its collider,
 * tilts it to -30° on Z, shows OnTexture once the tween ends, and raises SwitchOn. Further touches
 * are ignored until TurnOff's tween finishes and clears isOn. Enable re-arms the collider and
 * starts Update toggling the button texture. StopBlinking ends that and leaves OffTexture showing.
 */
using UnityEngine;
using ZenvoRix;
using DG.Tweening;

public class JuicerSwitch : MonoBehaviour {
    public delegate void SwitchEvent();

    public event SwitchEvent SwitchOn;

    [SerializeField] Renderer button;
    [SerializeField] Texture2D OnTexture;
    [SerializeField] Texture2D OffTexture;

    DPRaycastReceiver touch;
    bool isOn = false;

    Transform _transform;
    /// <summary>
    /// Looks the component up on first use and caches it for later calls.
    /// </summary>
    public Transform MyTransform {
        get {
            if(_transform == null) {
                _transform = GetComponent<Transform>();
            }
            return _transform;
        }
    }

    Collider _collider;
    public Collider MyCollider {
        get {
            if(_collider == null) {
                _collider = GetComponent<Collider>();
            }
            return _collider;
        }
    }

    void Start() {
        touch = GetComponent<DPRaycastReceiver>();
        touch.OnTouch += HandleOnTouch;
    }

    void HandleOnTouch(DPRaycastHit touch) {
        if(isOn == false) {
            isOn = true;
            JuicerTurnedOn();
        }
    }

    void JuicerTurnedOn() {
        // Disabling the collider blocks further touches until Enable turns it back on.
        MyCollider.enabled =  false;
        MyTransform.DORotate(new Vector3(0f, 0f, -30f), 0.3f).OnComplete(delegate {
            button.material.mainTexture = OnTexture;
        });

        if(SwitchOn != null)
            SwitchOn();
    }


    bool isBlinkingStart = false;
    float blinkingStartTime;
    void Update() {
        if(isBlinkingStart) {
            // Swaps the texture once 0.2 s have passed since the last swap, so a full on-off cycle
            // takes about 0.4 s.
            if(Time.time - blinkingStartTime > 0.2f) {
                if(button.material.mainTexture == OnTexture) {
                    button.material.mainTexture = OffTexture;
                } else {
                    button.material.mainTexture = OnTexture;
                }
                blinkingStartTime = Time.time;
            }
        }
    }

    public void TurnOff() {
        MyTransform.DORotate(new Vector3(0f, 0f, 0f), 0.3f).OnComplete(delegate {
            isOn = false;
            button.material.mainTexture = OffTexture;
        });
    }

    public void StartBlinking() {
        // The guard keeps repeated calls from restarting the blink timer.
        if(!isBlinkingStart) {
            isBlinkingStart = true;
            blinkingStartTime = Time.time;
        }
    }

    public void StopBlinking() {
        if(isBlinkingStart) {
            isBlinkingStart = false;
            button.material.mainTexture = OffTexture;
        }
    }

    public void Enable() {
        MyCollider.enabled = true;
        StartBlinking();
    }

    /// <summary>
    /// Only stops blinking, and leaves whichever texture was showing at that moment.
    /// </summary>
    public void Reset() {
        isBlinkingStart = false;
    }
}
