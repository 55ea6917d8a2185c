/*
 * Moves the mouse along chains of MousePath segments with DOTween. PlayMouseAnimation places the
 * mouse at the first point of this turn's start path and walks it. When each tween completes, the
 * run ends if the segment has neither branches nor escape paths. Otherwise the mouse idles,
 * becomes touchable and walks the next segment after 6 s. A touch cancels that wait, switches to
 * escape paths and shortens the segment time; the scared animation's finish event then resumes
 * walking. Reset rotates to the next start path.
 */
using DG.Tweening;
using UnityEngine;

public class MouseControll : MonoBehaviour
{
    public delegate void MouseControllEvent();
    public event MouseControllEvent mouseRunStart;
    public event MouseControllEvent mouseStandIdle;
    public event MouseControllEvent mouseJumpScared;
    public event MouseControllEvent mouseMoveFinished;
    [SerializeField] private MouseAni mouse;
    [SerializeField] private MousePath[] startPath;

    private MousePath pathToUse;
    private bool isMouseTouched;
    private bool isStarted;
    private int pathInTurnNum;
    /// <summary>
    /// Seconds per segment whatever its length: 2 normally, and 1 after a touch.
    /// </summary>
    private float runtime = 2f;

    // Start is called before the first frame update
    void Start()
    {
        mouse.mouseTouched += HandlemouseTouched;
        mouse.mouseRunStart += HandlemouseRunStart;
        mouse.mouseIdleStart += HandlemouseIdleStart;
        mouse.mouseJumpScared += HandlemouseJumpScared;
        mouse.mouseScaredAniFinished += HandlemouseScaredAniFinished;
    }

    private void HandlemouseJumpScared()
    {
        if (mouseJumpScared != null)
            mouseJumpScared();
    }

    private void HandlemouseIdleStart()
    {
        if (mouseStandIdle != null)
            mouseStandIdle();
    }

    private void HandlemouseRunStart()
    {
        if (mouseRunStart != null)
            mouseRunStart();
    }

    private void HandlemouseScaredAniFinished()
    {
       WalkThroughPath();
    }

    private void HandlemouseTouched()
    {
        mouse.PlayTouchedScareAni();
        mouse.DisableTouch();
        isMouseTouched = true;
        runtime = 1f;
        // Stops the pending 6 s walk so that the scared animation's finish event decides when the
        // mouse moves on.
        CancelInvoke("WalkThroughPath");
    }

    public void PlayMouseAnimation()
    {
        // Ignored while a run is already in progress.
        if (isStarted == false)
        {
            pathToUse = startPath[pathInTurnNum];
            mouse.transform.position = pathToUse.GetPath()[0];
            WalkThroughPath();
        }
    }

    public void WalkThroughPath()
    {
        // The first call walks the start path itself, and each later call picks the next segment
        // from the current one.
        if (isStarted == true)
        {
            if (isMouseTouched == true)
            {
                pathToUse = pathToUse.GetRandomEscapePath();
            }
            else
            {
                pathToUse = pathToUse.GetRandomBranches();
            }
        }

        if (pathToUse != null)
        {
            isStarted = true;
            mouse.DisableTouch();
            mouse.PlayRunAni();
            // The tween follows a Catmull-Rom curve through the points, faces along the path and
            // uses linear easing for constant speed.
            mouse.transform.DOPath(pathToUse.GetPath(), runtime, PathType.CatmullRom, PathMode.Full3D, 10, Color.green).SetLookAt(0.01f).SetEase(Ease.Linear).OnComplete(()=>{
                // These random picks only test whether either list is empty.
                if (pathToUse.GetRandomBranches() == null && pathToUse.GetRandomEscapePath() == null)
                {
                    Reset();
                }
                else
                {
                    mouse.PlayIdleAni();
                    mouse.EnableTouch();
                    // Invoked by name so that the CancelInvoke call in HandlemouseTouched can stop
                    // it.
                    Invoke("WalkThroughPath", 6f);
                }
            });
        }
        
        
    }

    private void Reset()
    {
        if(mouseMoveFinished != null)
            mouseMoveFinished();

        mouse.PlayIdleAni();
        // Example: with 3 start paths, turns cycle 0, 1, 2, 0.
        pathInTurnNum = (pathInTurnNum + 1) % startPath.Length;
        runtime = 2f;
        isMouseTouched = false;
        isStarted = false;
    }
}
