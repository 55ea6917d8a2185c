/*
 * Coordinates the gum scene: two hands, two machine lanes and the selection area's table car. Each
 * hand selection advances its lane one step by sliding machines in or out: the left lane goes
 * taster, shaper, none, and the right goes colour, sprinkler, none. Move-in events place the
 * hand's gum on the new machine and splash it in the gum's colour; the sprinkler and shaper
 * move-out events return that gum to the selection area. Transfer buttons release the lane's drags
 * and show the hand again.
 */
using UnityEngine;


using ZenvoRix;

public class WinegumScene : GameScene 
{
    /// <summary>
    /// Set by the first instance to wake; a later instance leaves it unchanged. The release handler
    /// plays sounds through it.
    /// </summary>
    public static WinegumScene Instance { get; private set; }

    private HandSelector leftHand;
    private HandSelector rightHand;

    private ColorMachine colorMachine;
    private SprinkleMachine sprinkleMachine;
    private TasterMachine tasterMachine;
    private ShaperMachine shaperMachine;

    /// <summary>
    /// Machine now on screen on each side, or null when that lane is empty. The selection and
    /// move-in handlers both read these.
    /// </summary>
    private CustomMachine currentMachineOnLeft;
    private CustomMachine currentMachineOnRight;

    private TransferButton[] transferButtons;

    private Winegum usedWinegum_Right;
    private Winegum usedWinegum_Left;

    [SerializeField] private SoundPlayer soundPlayer;
    public SoundPlayer winegumSoundPlayer { get { return soundPlayer; } }


    private SelectionArea selectionArea;


    #region Custom Method

    protected override void Awake()
    {
        base.Awake();

        if (Instance == null)
        {
            Instance = this;
        }       
    }

	protected override void Start ()
    {
        base.Start();

        DPRaycaster.detectMove = true;

        colorMachine    = GetComponentInChildren<ColorMachine>();
        sprinkleMachine = GetComponentInChildren<SprinkleMachine>();
        tasterMachine   = GetComponentInChildren<TasterMachine>();
        shaperMachine   = GetComponentInChildren<ShaperMachine>();

        selectionArea    = GetComponentInChildren<SelectionArea>();

        
        // Only the sprinkler and shaper have move-out handlers, as they are the last step of each
        // lane. Colour and taster move out while their successor moves in.
        colorMachine.MachineMoveInFinished    += HandleColorMachineMoveInDone;
        sprinkleMachine.MachineMoveInFinished += HandleSprinklerMoveInDone;
        sprinkleMachine.MachineMoveOutFinished += HandleSprinkleMachineMoveOutFinished;
        tasterMachine.MachineMoveInFinished   += HandleTasteMachineMoveInDone;
        shaperMachine.MachineMoveInFinished   += HandleShaperMoveInDone;

        shaperMachine.MachineMoveOutFinished += HandleShaperMachineMoveOutFinished;


        

        HandSelector [] hands = GetComponentsInChildren<HandSelector>();

        for (int i = 0; i < hands.Length; i++)
        {
            hands[i].OnWinegumSelected += HandleOnWinegumSelected;
            hands[i].OnWinegumReleased += HandleOnWinegumReleased;

            // Any hand that is not Left is taken as the right hand. With two of a kind, the last
            // one found wins.
            if (hands[i].handType == HandSelector.HandType.Left)
            {
                leftHand = hands[i];
            }
            else
            {
                rightHand = hands[i];
            }
        }

        transferButtons = GetComponentsInChildren<TransferButton>();

        for (int i = 0; i < transferButtons.Length; i++)
        {
            transferButtons[i].TransferButtonTouched += HandleTransferButtonTouched;
        }
	}

    /// <summary>
    /// The right lane has finished, so its gum goes back to the selection area. The car goes right
    /// while the left lane is still busy and to the centre otherwise.
    /// </summary>
    void HandleSprinkleMachineMoveOutFinished()
    {
        selectionArea.PutWinegumIn(rightHand.GetWinegumInHand(), rightHand);

        if (currentMachineOnLeft != null)
        {
            selectionArea.MoveTableCarToRight();
        }
        else
        {
            selectionArea.MoveTableCarToCentre();
        }
        
    }

    void HandleShaperMachineMoveOutFinished()
    {
        selectionArea.PutWinegumIn(leftHand.GetWinegumInHand(), leftHand);

        if (currentMachineOnRight != null)
            selectionArea.MoveTableCarToLeft();
        else
            selectionArea.MoveTableCarToCentre();
    }

    /// <summary>
    /// Hands the released gum to the machine on that hand's side; nothing happens when that side is
    /// empty. The taster and the colour machine play the sink sound, the others the surface sound.
    /// </summary>
    void HandleOnWinegumReleased (HandSelector hand)
    {
        if (hand.handType == HandSelector.HandType.Left)
        {
            if (currentMachineOnLeft != null)
            {
                currentMachineOnLeft.SetWinegum(hand.GetWinegumInHand());

                if (currentMachineOnLeft is TasterMachine)
                {
                    Instance.winegumSoundPlayer.Play("GumDropInEmptySink");
                }
                else
                {
                    Instance.winegumSoundPlayer.Play("GumDropSurface");
                }
            }
        }
        else
        {
            if (currentMachineOnRight != null)
            {
                currentMachineOnRight.SetWinegum(hand.GetWinegumInHand());

                if (currentMachineOnRight is ColorMachine)
                {
                    Instance.winegumSoundPlayer.Play("GumDropInEmptySink");
                }
                else
                {
                    Instance.winegumSoundPlayer.Play("GumDropSurface");
                }
            }
        }
    }

    void HandleOnWinegumSelected(HandSelector hand)
    {
        if (hand.handType == HandSelector.HandType.Left)
        {
            // Left lane cycle: taster becomes shaper with a slide-down sound, shaper becomes empty
            // with no sound, and empty becomes taster with a slide-in sound.
            if (currentMachineOnLeft is TasterMachine)
            {
                tasterMachine.MoveOutOfScreen();
                shaperMachine.MoveInScreen();

                soundPlayer.Play("MachineSlidesDown");
                currentMachineOnLeft = shaperMachine;
            }
            else if (currentMachineOnLeft is ShaperMachine)
            {
                shaperMachine.MoveOutOfScreen();
                currentMachineOnLeft = null;
            }
            else
            {
                tasterMachine.MoveInScreen();
                soundPlayer.Play("MachineSlidesIn");
                currentMachineOnLeft = tasterMachine;
            }
        }
        else
        {
            // Right lane cycle: empty becomes colour, colour becomes sprinkler, and sprinkler
            // becomes empty.
            if (currentMachineOnRight == null)
            {
                colorMachine.MoveInScreen();
                soundPlayer.Play("MachineSlidesIn");
                currentMachineOnRight = colorMachine;
            }
            else if (currentMachineOnRight == colorMachine)
            {
                colorMachine.MoveOutOfScreen();

                sprinkleMachine.MoveInScreen();
                soundPlayer.Play("MachineSlidesDown");
                currentMachineOnRight = sprinkleMachine;
            }
            else
            {
                sprinkleMachine.MoveOutOfScreen();
                currentMachineOnRight = null;
            }
        }
    }

    /// <summary>
    /// The car moves right when the right lane is empty and to the centre otherwise. The splash
    /// goes through currentMachineOnLeft, so it uses whatever machine that field holds when the
    /// event arrives.
    /// </summary>
    void HandleTasteMachineMoveInDone ()
    {
        if (currentMachineOnRight == null)
        {
            selectionArea.MoveTableCarToRight();
        }
        else
        {
            selectionArea.MoveTableCarToCentre();
        }

        leftHand.PutWinegumToPoint(tasterMachine.GetWinegumPutDownPoint());
        currentMachineOnLeft.SimulateSplashes(leftHand.transform, leftHand.GetWinegumInHand().GetCurrentColor());
    }

    /// <summary>
    /// Mirror of the taster case for the right lane, checking the left lane instead.
    /// </summary>
    void HandleColorMachineMoveInDone ()
    {
        if (currentMachineOnLeft == null)
        {
            selectionArea.MoveTableCarToLeft();
        }
        else
        {
            selectionArea.MoveTableCarToCentre();
        }

        rightHand.PutWinegumToPoint(colorMachine.GetWinegumPutDownPoint());
        currentMachineOnRight.SimulateSplashes(rightHand.transform, rightHand.GetWinegumInHand().GetCurrentColor());
    }

    void HandleShaperMoveInDone ()
    {
        leftHand.PutWinegumToPoint(shaperMachine.GetWinegumPutDownPoint());
        currentMachineOnLeft.SimulateSplashes(leftHand.transform, leftHand.GetWinegumInHand().GetCurrentColor());
    }

    void HandleSprinklerMoveInDone ()
    {
        rightHand.PutWinegumToPoint(sprinkleMachine.GetWinegumPutDownPoint());
        currentMachineOnRight.SimulateSplashes(rightHand.transform, rightHand.GetWinegumInHand().GetCurrentColor());
    }

    /// <summary>
    /// Each button releases the drags of the machine now on its side and shows that hand. It reads
    /// currentMachineOnLeft or currentMachineOnRight without a null check, so that side must hold a
    /// machine.
    /// </summary>
    void HandleTransferButtonTouched(TransferButton.ButtonType type)
    {
        switch (type)
        {
            case TransferButton.ButtonType.Taster:
                currentMachineOnLeft.DisableAndReleaseAllDrag();
                leftHand.Show();
                break;
            case TransferButton.ButtonType.Shaper:
                currentMachineOnLeft.DisableAndReleaseAllDrag();
                // The shaper case also turns off dragging on the gum itself, which removes its
                // drag-stop subscription.
                leftHand.GetWinegumInHand().DisableDrag();

                leftHand.Show();
                break;
            case TransferButton.ButtonType._Color:
                currentMachineOnRight.DisableAndReleaseAllDrag();
                rightHand.Show();
                break;
            case TransferButton.ButtonType.Sprinkler:
                currentMachineOnRight.DisableAndReleaseAllDrag();
                sprinkleMachine.DisableRotating();
                rightHand.Show();
                break;
        }
        
    }

    /// <summary>
    /// Starts the ambience sound and each hand's intro before the base SceneLoaded runs.
    /// </summary>
    public override void SceneLoaded()
    {
        soundPlayer.Play("AMB_WinegumSelection");
        leftHand.PutOneWinegumAsIntroAnimation();
        rightHand.PutOneWinegumAsIntroAnimation();
        base.SceneLoaded();
    }
    
    #endregion
}
