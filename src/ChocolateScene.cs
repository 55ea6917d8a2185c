/*
 * Drives the chocolate scene's ambient sound and the mouse character's sounds and idle animation.
 * Start plays the ambient loop, subscribes to four mouse events and the home button, and schedules
 * MouseChecker after 15 seconds. Before starting its own sound, each mouse handler stops whichever
 * of the run and idle sounds is playing. When a move finishes, the 15-second timer restarts and
 * isMouseMoveStart is set again; after MouseChecker plays the animation, the flag stays false
 * until the next finished move.
 */
using UnityEngine;

public class ChocolateScene : GameScene
{
    /// <summary>
    /// This flag gates MouseChecker. It is set at Start and after each finished move, and it is
    /// cleared when the animation is triggered.
    /// </summary>
    private bool isMouseMoveStart;
    [SerializeField]
    private MouseControll mouse;
    private float fadeInOutTime = 1f;

    protected override void Start()
    {
        base.Start();
        ChocolateSounds.Play("ChocolateAmbient");
        mouse.mouseRunStart += this.HandleMouseMoveStart;
        mouse.mouseMoveFinished += this.HandlemouseMoveFinished;
        mouse.mouseStandIdle += this.HandleMouseStandIdle;
        mouse.mouseJumpScared += this.HandleMouseJumpScared;
        this.isMouseMoveStart = true;
        this.Invoke("MouseChecker", 15);
        CandyFactoryUI.OnHomeButtonClicked += this.OnHomeButtonClicked;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        CandyFactoryUI.OnHomeButtonClicked -= this.OnHomeButtonClicked;
    }

    private void OnHomeButtonClicked()
    {
        ChocolateSounds.Stop("ChocolateAmbient", -1f);
    }

    private void HandleMouseMoveStart()
    {
        if (ChocolateSounds.IsSoundPlaying("MouseStandIdle"))
            ChocolateSounds.Stop("MouseStandIdle", -1f);
        ChocolateSounds.Play("MouseRun");
    }

    private void HandleMouseStandIdle()
    {
        if (ChocolateSounds.IsSoundPlaying("MouseRun"))
            ChocolateSounds.Stop("MouseRun", -1f);
        ChocolateSounds.Play("MouseStandIdle");
    }

    private void HandleMouseJumpScared()
    {
        if (ChocolateSounds.IsSoundPlaying("MouseRun"))
            ChocolateSounds.Stop("MouseRun", -1f);
        if (ChocolateSounds.IsSoundPlaying("MouseStandIdle"))
            ChocolateSounds.Stop("MouseStandIdle", -1f);
        ChocolateSounds.Play("MouseJumpScared");
    }

    private void HandlemouseMoveFinished()
    {
        // Cancelling first leaves only one pending MouseChecker, so the 15 seconds count from the
        // latest finished move.
        this.CancelInvoke("MouseChecker");
        this.Invoke("MouseChecker", 15f);
        this.isMouseMoveStart = true;
        if (ChocolateSounds.IsSoundPlaying("MouseRun"))
            ChocolateSounds.Stop("MouseRun", -1f);
    }

    private void MouseChecker()
    {
        if (this.isMouseMoveStart)
        {
            this.isMouseMoveStart = false;
            this.mouse.PlayMouseAnimation();
        }
    }
}
