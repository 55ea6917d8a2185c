/*
 * Connects a child mouse character's events to looping sounds and replays its animation 15 seconds
 * after each finished move. It also maps the speed buttons to board rotation speeds of 60 and 18,
 * and forwards table car moves, winegum placement and empty-slot lookups to child components.
 * Start must find all these children, and StartMouseMove starts the first countdown.
 */
using DG.Tweening;
using UnityEngine;

public class SelectionArea : MonoBehaviour
{
    RotateBoard board;
    bool isMouseMoveStart = false;
    float mouseMoveTimeCounter;
    MouseControll mouse;
    SpeedUpButton speedUpButton;
    TableCar tableCar;
    // Start is called before the first frame update
    void Start()
    {
        board = GetComponentInChildren<RotateBoard>();
        mouse = GetComponentInChildren<MouseControll>();

        mouse.mouseRunStart += HandlemouseRunStart;
        mouse.mouseStandIdle += HandlemouseStandIdle;
        mouse.mouseJumpScared += HandlemouseJumpScared ;
        mouse.mouseMoveFinished += HandlemouseMoveFinished;
        StartMouseMove();

        speedUpButton = GetComponentInChildren<SpeedUpButton>();
        speedUpButton.OnSpeedUp += HandleOnSpeedUp;
        speedUpButton.OnSpeedDown += HandleOnSpeedDown;
        tableCar = GetComponentInChildren<TableCar>();
    }

    private void HandlemouseJumpScared()
    {
        // Both earlier loops are stopped first so the scared sound does not play over them.
        if (WinegumScene.Instance.winegumSoundPlayer.IsSoundPlaying("MouseRun"))
        {
            WinegumScene.Instance.winegumSoundPlayer.Stop("MouseRun", -1f);
        }
        if (WinegumScene.Instance.winegumSoundPlayer.IsSoundPlaying("MouseStandIdle"))
        {
            WinegumScene.Instance.winegumSoundPlayer.Stop("MouseStandIdle", -1f);
        }

        WinegumScene.Instance.winegumSoundPlayer.Play("MouseJumpScared");
    }

    private void HandlemouseStandIdle()
    {
        if (WinegumScene.Instance.winegumSoundPlayer.IsSoundPlaying("MouseRun"))
        {
            WinegumScene.Instance.winegumSoundPlayer.Stop("MouseRun", -1f);
        }
        WinegumScene.Instance.winegumSoundPlayer.Play("MouseStandIdle");
    }

    private void HandlemouseRunStart()
    {
        WinegumScene.Instance.winegumSoundPlayer.Play("MouseRun");
    }

    private void HandlemouseMoveFinished()
    {
        // For example, a move finishing at t=30 replays the animation on the first frame after
        // t=45.
        mouseMoveTimeCounter = Time.time;
        isMouseMoveStart = true;
    }

    // Update is called once per frame
    void Update()
    {
        if ((Time.time - mouseMoveTimeCounter) > 15 && isMouseMoveStart)
        {
            // Clearing the flag first makes the replay fire once per finished move.
            isMouseMoveStart = false;
            mouse.PlayMouseAnimation();
        }
    }

    void HandleOnSpeedDown()
    {
        board.SetRotateSpeed(18);
    }

    void HandleOnSpeedUp()
    {
        board.SetRotateSpeed(60);
    }

    public void MoveTableCarToRight()
    {
        tableCar.MoveToRightPoint();
    }

    public void MoveTableCarToLeft()
    {
        tableCar.MoveToLeftPoint();
    }

    public void MoveTableCarToCentre()
    {
        tableCar.MoveToCentrePoint();
    }

    public void PutWinegumIn(Winegum winegum, HandSelector hand)
    {
        // The sound plays before the board takes the gum and the hand.
        WinegumScene.Instance.winegumSoundPlayer.Play("NozzlePutGumBack");
        board.PutWinegumOn(winegum, hand);
    }

    public SlotOnBoard GetEmptySlotOnBoard()
    {
        return board.GetEmptySlot();
    }

    public void StartMouseMove()
    {
        isMouseMoveStart = true;
        mouseMoveTimeCounter = Time.time;
    }
}
