/*
 * Runs the taste stage for one winegum. SetWinegum comes first: it stores the winegum, lets the
 * ingredients be dragged and hooks touches on the winegum to push it down. When the juicer reports
 * a taste starting, the winegum floats with random upward kicks and the transfer button appears.
 * When the juicer finishes, the taste is stored on the winegum. MoveOutOfScreen undoes the
 * floating, unhooks the touch and resets the parts once the machine is off screen.
 */
using UnityEngine;
using ZenvoRix;
using DG.Tweening;

public class TasterMachine : CustomMachine
{
    [SerializeField] Transform moveInPoint, moveOutPoint, standByPoint;

    [SerializeField] float thrust;
    DPDragOnPlane[] drags;
    Juicer juicer;
    private Transform thisTransform;
    TasteIngredient[] ingredients;
    Winegum usedwinegum;
    TransferButton transferButton;
    /// <summary>
    /// True between the juicer's start and finish events; it gates the random kicks in Update.
    /// </summary>
    bool isAddTasteStart = false;
    FloatInColorMachine floatControll;
    DPRaycastReceiver winegumTouch;

    /// <summary>
    /// Prevents transferButton.Enable from running twice in one visit. It is cleared only after the
    /// machine has left the screen.
    /// </summary>
    bool isTransferButtonEnabled = false;

    private void Awake()
    {
        drags = GetComponentsInChildren<DPDragOnPlane>();
        transferButton = GetComponentInChildren<TransferButton>();
        transferButton.TransferButtonTouched += HandleTransferButtonTouched;
    }

    void HandleTransferButtonTouched(TransferButton.ButtonType type)
    {
        for (int i = 0; i < ingredients.Length; i++)
        {
            ingredients[i].SetIsMachineOut();
            ingredients[i].GetComponent<DPDragOnPlane>().enabled = false;
            ingredients[i].GetComponent<DPDragOnPlane>().Disable();
        }
    }

    void Start()
    {
        thisTransform = GetComponent<Transform>();
        juicer = GetComponentInChildren<Juicer>();
        juicer.AddTasteStart += HandleAddTasteStart;
        juicer.AddTasteFinished += HandleAddTasteFinished;
        ingredients = GetComponentsInChildren<TasteIngredient>();
        juicer.Enable();
    }

    void Update()
    {
        if (isAddTasteStart)
        {
            // The int overload returns 0 to 14, so about one frame in fifteen gets an upward
            // velocity change of 2 to 4 plus 1 backward along Z.
            int randForce = Random.Range(0, 15);
            if (randForce == 0)
                usedwinegum.MyRigidbody.AddForce(0, Random.Range(2f, 4.0f), -1, ForceMode.VelocityChange);
        }
    }

    void HandleAddTasteStart(TasteIngredient ingredient)
    {
        WinegumScene.Instance.winegumSoundPlayer.Play("BlenderOn");
        usedwinegum.MyCollider.enabled = true;
        usedwinegum.GetComponent<DPDragOnPlane>().Disable();
        floatControll = usedwinegum.GetComponent<FloatInColorMachine>();
        // This water level applies while the winegum floats here; MoveOutOfScreen sets it back to
        // 1.65.
        floatControll.waterLevel = 2.45f;
        floatControll.enabled = true;
        isAddTasteStart = true;
        usedwinegum.AddTasteParticle(ingredient.GetIngredientType());
        // A winegum that was tasted earlier already enabled the button in SetWinegum, so the flag
        // avoids a second Enable.
        if (!isTransferButtonEnabled)
        {
            isTransferButtonEnabled = true;
            transferButton.Enable();
        }
    }

    void HandleOnTouch(DPRaycastHit touch)
    {
        usedwinegum.MyRigidbody.AddForce(-transform.up * thrust);
    }

    void HandleAddTasteFinished(TasteIngredient ingredient)
    {
        usedwinegum.SetTaste(ingredient.GetIngredientType());
        usedwinegum.IsTasted = true;
        isAddTasteStart = false;

    }

    public override void MoveInScreen()
    {
        thisTransform.DOMove(moveInPoint.position, 0.8f).SetEase(Ease.OutExpo).OnComplete(() => {
            base.MoveInScreen();
        });
    }

    public override void MoveOutOfScreen()
    {
        if (floatControll != null)
        {
            floatControll.waterLevel = 1.65f;
            floatControll.enabled = false;
            usedwinegum.MyCollider.enabled = false;
        }
        // winegumTouch is set only in SetWinegum, so that call must come first on each visit.
        winegumTouch.OnTouch -= HandleOnTouch;

        thisTransform.DOMove(moveOutPoint.position, 0.4f).SetEase(Ease.InExpo).OnComplete(() => {
            // After sliding out, the machine jumps to the stand-by point and resets the juicer,
            // the button and the ingredients for the next winegum.
            thisTransform.position = standByPoint.position;
            juicer.Reset();
            transferButton.Disable();
            isTransferButtonEnabled = false;
            for (int i = 0; i < ingredients.Length; i++)
            {
                ingredients[i].Reset();
            }
        });
    }

    public override void SetWinegum(Winegum winegum)
    {
        juicer.WaitForSwitchGuide();
        usedwinegum = winegum;
        for (int i = 0; i < ingredients.Length; i++)
        {
            ingredients[i].EnableDrag();
        }
        if (!isTransferButtonEnabled && winegum.IsTasted)
        {
            isTransferButtonEnabled = true;
            transferButton.Enable();
        }
        winegumTouch = usedwinegum.GetComponent<DPRaycastReceiver>();
        winegumTouch.OnTouch += HandleOnTouch;

    }

}
