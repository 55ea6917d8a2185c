/*
 * A pressable, blinking 3D button driven by touches from the attached raycast receiver and
 * animated with DOTween. A touch fires OnEnabled, optionally plays a sound and moves the button
 * down, but only when it is not already down. While it is down, Update raises OnTouched every
 * frame; after deadTime, MoveUp raises the button and fires OnDisabled. Blinking is a
 * self-repeating tween loop on the material's blend value. Deactivate ends that loop for good and
 * swaps in a grey texture.
 */
using DG.Tweening;
using UnityEngine;

[RequireComponent(typeof(ZenvoRix.DPRaycastReceiver))]
public class ChocolateButton : MonoBehaviour
{
    [SerializeField] private bool startBlinkingOnStart;

    [SerializeField] private float yMovement = 0.3f;
    [SerializeField] private float movementDuration = 0.1f;
    [SerializeField] private float deadTime = 1.5f;
    public System.Action OnTouched;
    public System.Action OnEnabled;
    public System.Action OnDisabled;
    [SerializeField] private bool playSoundOnTouch = false;
    private bool isBusy = false;
    private bool isBlinking = false;
    private MeshRenderer renderer;
    private const string blend = "_BlendValue";
    [SerializeField] private float colourChangeTime;
    [SerializeField] private Texture2D textureToReplace;
    private bool replacedTexture;
    private bool disabled;
    private Tweener currentTween;
    private Vector3 startPos;

    private void Awake()
    {
        this.GetComponent<ZenvoRix.DPRaycastReceiver>().OnTouch += OnTouch;
        startPos = transform.localPosition;
        renderer = GetComponent<MeshRenderer>();
        // Fades the blend value to 0 so the button starts unlit; currentTween holds each later
        // blink tween as well.
        currentTween = renderer.material.DOFloat(0, blend, colourChangeTime);
    }

    private void Start()
    {
        if (startBlinkingOnStart)
        {
            StartBlinking();
        }
    }

    private void OnDestroy()
    {
        this.GetComponent<ZenvoRix.DPRaycastReceiver>().OnTouch -= OnTouch;
    }

    private void OnTouch(ZenvoRix.DPRaycastHit rayHit)
    {
        if (!isBusy)
        {
            if (this.OnEnabled != null)
                OnEnabled();
            if (playSoundOnTouch)
                ChocolateSounds.Play("GreenButton");
            MoveDown();
        }

    }

    private void Update()
    {
        // OnTouched fires once per frame for the whole time the button is down, from the start of
        // the down tween until MoveUp clears isBusy, so listeners see it as a held state rather
        // than a single press.
        if (isBusy)
        {
            if (OnTouched != null)
                OnTouched();

        }
    }

    public void StartBlinking()
    {
        isBlinking = true;
        MakeBright();
    }

    public void StopBlinking()
    {
        isBlinking = false;
    }

    private void MakeBright()
    {
        // MakeBright and MakeDark start each other from their OnComplete callbacks. MakeDark does
        // not check isBlinking, so after StopBlinking a running phase still finishes, a dark phase
        // follows, and the loop stops at the next MakeBright with the blend at 0.
        if (isBlinking
        && !disabled)
            currentTween = renderer.material.DOFloat(1, blend, colourChangeTime)
            .OnComplete(() =>
            {
                MakeDark();
                // Every completed bright phase swaps in textureToReplace, if one is set, and
                // records that for ReplacedTexture.
                if (textureToReplace)
                {
                    renderer.material.SetTexture("_MainTex", textureToReplace);
                    replacedTexture = true;
                }
            });
    }

    private void MakeDark()
    {
        if (!disabled)
            currentTween = renderer.material.DOFloat(0, blend, colourChangeTime)
            .OnComplete(MakeBright);
    }

    private void MoveDown()
    {
        // The target is taken from the position saved in Awake, so each press goes to the same
        // depth. isBusy goes true when the tween starts, and MoveUp is scheduled deadTime seconds
        // after it completes.
        transform.DOLocalMove(startPos - Vector3.up * yMovement, movementDuration)
        .OnStart(() =>
        {
            isBusy = true;
        })
        .OnComplete(() =>
        {
            Invoke("MoveUp", deadTime);
        });
    }

    public void MoveUp()
    {
        if (OnDisabled != null)
            OnDisabled();
        // Drops any pending scheduled MoveUp, so an early call from outside does not cause a
        // second one later.
        CancelInvoke("MoveUp");
        isBusy = false;
        transform.DOLocalMove(startPos, movementDuration);
    }

    public void Deactivate(Texture inactiveTexture)
    {
        disabled = true;
        MakeGrey(inactiveTexture);
    }

    public void MakeGrey(Texture inactiveTexture)
    {
        // Killing the material's tweens stops the blink loop, and with disabled set MakeBright and
        // MakeDark start no new ones. The texture is swapped while the blend is at 1, then faded
        // back to 0, each step taking 0.5 s.
        renderer.material.DOKill();
        renderer.material.DOFloat(1, blend, 0.5f)
        .OnComplete(() =>
        {
            renderer.material.SetTexture("_MainTex", inactiveTexture);
            renderer.material.DOFloat(0, blend, 0.5f);
        });
    }

    public bool ReplacedTexture()
    {
        return replacedTexture;
    }

    public bool IsBusy()
    {
        return isBusy;
    }

    public bool IsBlinking()
    {
        return isBlinking;
    }
}
