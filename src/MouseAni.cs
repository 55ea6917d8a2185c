/*
 * Wraps a mouse character's Animator and collider and re-raises touches and animation changes as
 * events. Start caches the components and subscribes to the raycast receiver's OnTouch, which is
 * forwarded as mouseTouched. The play methods start clips and raise the matching events for a
 * listener such as a controller.
 */
using ZenvoRix;
using UnityEngine;

public class MouseAni : MonoBehaviour 
{
    public delegate void MouseEvent();
    public event MouseEvent mouseTouched;
    public event MouseEvent mouseRunStart;
    public event MouseEvent mouseIdleStart;
    public event MouseEvent mouseScaredAniFinished;
    public event MouseEvent mouseJumpScared;
    private  Animator mouseAnimator;
    private DPRaycastReceiver touch;
    private Collider thisCollider;

    // Start is called before the first frame update
    private void Start()
    {
        mouseAnimator = GetComponent<Animator>();
        touch = GetComponent<DPRaycastReceiver>();
        touch.OnTouch +=HandleOnTouch;
        thisCollider = GetComponent<Collider>();

    }
    
    private void HandleOnTouch(DPRaycastHit touch)
    {
        if (mouseTouched != null)
            mouseTouched();
    }

    public void EnableTouch()
    {
        thisCollider.enabled = true;
    }

    public void DisableTouch()
    {
        // A disabled collider is not hit by physics raycasts, so this stops touches.
        thisCollider.enabled = false;
    }

    public void PlayRunAni()
    {
        // Checks layer 0's current state so that an already running mouse neither restarts the run
        // clip nor raises mouseRunStart again.
        if (mouseAnimator.GetCurrentAnimatorStateInfo(0).IsName("run") == false)
        {
            if (mouseRunStart != null)
                mouseRunStart();

            mouseAnimator.Play("run");
        }
        
    }

    public void PlayIdleAni()
    {
        // The mouse leaves run only through the RunToIdle trigger; in any other state, nothing is
        // raised.
        if (mouseAnimator.GetCurrentAnimatorStateInfo(0).IsName("run") == true)
        {
            if (mouseIdleStart != null)
                mouseIdleStart();

            mouseAnimator.SetTrigger("RunToIdle");
        }
        
    }

    public void PlayTouchedScareAni()
    {
        // Plays unconditionally, cutting off whatever clip is active.
        mouseAnimator.Play("jumpscared");
        
        if (mouseJumpScared != null)
            mouseJumpScared();

    }

    private void MouseScaredAniFinished()
    {
        if (mouseScaredAniFinished != null)
            mouseScaredAniFinished();
    }
}
