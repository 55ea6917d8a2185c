/*
 * Runs the gum scene's audio and an idle mouse. Each mouse event stops the other mouse sounds and
 * starts its own. MouseChecker plays the mouse animation 15 s after Awake, and again 15 s after
 * each move finishes.
 */
using UnityEngine;
using DG.Tweening;

public class ChewinggumScene : GameScene
{
    [SerializeField]
    private MouseControll mouse;

    private bool isMouseMoveStart;

    protected override void Awake()
    {
        base.Awake();

        ZenvoRix.DPRaycaster.detectMove = true;
        mouse.mouseRunStart += HandleMouseMoveStart;
        mouse.mouseMoveFinished += HandlemouseMoveFinished;
        mouse.mouseStandIdle += HandleMouseStandIdle;
        mouse.mouseJumpScared += HandleMouseJumpScared;

        isMouseMoveStart = true;

        Invoke("MouseChecker", 15);

        CandyFactoryUI.OnHomeButtonClicked += OnHomeButtonClicked;
    }

    protected override void Start()
    {
        base.Start();
        ChewinggumSounds.Play("ChewinggumAmbient");
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The handler sits on a static event that outlives this scene object, so it is removed
        // here.
        CandyFactoryUI.OnHomeButtonClicked -= OnHomeButtonClicked;
    }

    private void OnHomeButtonClicked()
    {
        ChewinggumSounds.Stop("ChewinggumAmbient");
    }

    void HandlemouseMoveFinished()
    {
        // Cancelling first leaves a single pending MouseChecker, so the 15 s always counts from
        // the latest finished move.
        CancelInvoke("MouseChecker");
        Invoke("MouseChecker", 15);
        isMouseMoveStart = true;

        if (ChewinggumSounds.IsSoundPlaying("MouseRun"))
            ChewinggumSounds.Stop("MouseRun");
    }

    void HandleMouseMoveStart()
    {
        if (ChewinggumSounds.IsSoundPlaying("MouseStandIdle"))
            ChewinggumSounds.Stop("MouseStandIdle");

        ChewinggumSounds.Play("MouseRun");
    }

    void HandleMouseStandIdle()
    {
        if (ChewinggumSounds.IsSoundPlaying("MouseRun"))
            ChewinggumSounds.Stop("MouseRun");

        ChewinggumSounds.Play("MouseStandIdle");
    }

    void HandleMouseJumpScared()
    {
        if (ChewinggumSounds.IsSoundPlaying("MouseRun"))
            ChewinggumSounds.Stop("MouseRun");

        if (ChewinggumSounds.IsSoundPlaying("MouseStandIdle"))
            ChewinggumSounds.Stop("MouseStandIdle");

        ChewinggumSounds.Play("MouseJumpScared");
    }

    void MouseChecker()
    {
        if (isMouseMoveStart)
        {
            // Cleared here and set again only by mouseMoveFinished, so a checker run during a move
            // plays nothing.
            isMouseMoveStart = false;
            mouse.PlayMouseAnimation();
        }
    }
}
