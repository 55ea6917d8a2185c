/*
 * Loops a spider through appearing, idling and hiding. Four seconds after Start, ShowSpider puts
 * it at a random target's X with Z 0, plays the walk animation, enables taps and tweens local Z to
 * the target over 3 s. SpiderIdle then plays the look-up animation and schedules HideSpider 4–7 s
 * later. A tap cancels that pending hide and hides at once. Hiding plays the scared animation and
 * sound, disables taps and tweens Z back to 0; a random wait between minDuration and maxDuration
 * then shows the spider again.
 */
using DG.Tweening;
using ZenvoRix;
using UnityEngine;

public class Spider : MonoBehaviour
{
    public enum State
    {
        None,
        Idle,
        Walk,
        Fear,
        Tap
    }

    #region Fields
    [SerializeField]
    DPRaycastReceiver raycastReceiver;

    [SerializeField]
    ImageAnimator imageAnimator;

    [SerializeField]
    SoundPlayer soundPlayer;

    [SerializeField]
    State currentState;

    [SerializeField]
    private Transform[] targetPosArray; // 蜘蛛的目标位置

    [SerializeField]
    private float minDuration = 6f;

    [SerializeField]
    private float maxDuration = 10f;

    private const string SPIDER_TAPPED_SCARED = "Tap";
    private const string LOOK_UP_ANIMATION = "LookUp";
    private const string SPIDER_WALK = "Walk";

    private bool isInScreen;
    #endregion

    private void Start()
    {
        Invoke("ShowSpider", 4f);
    }

    void OnTapped(DPRaycastHit touch)
    {
        // Cancelling the pending invoke keeps HideSpider from running a second time after the tap.
        CancelInvoke("HideSpider");
        HideSpider();
    }

    void HideSpider()
    {
        soundPlayer.Play("S_SpiderSqueek");

        imageAnimator.Play(SPIDER_TAPPED_SCARED);

        raycastReceiver.OnTouch -= OnTapped;

        // Killing the running tween stops a walk-in from competing with the hide tween when the
        // tap comes mid-walk.
        transform.DOKill();
        transform.DOLocalMoveZ(0, 3f).OnComplete(ShowSpiderAfterWait);
    }

    void ShowSpiderAfterWait()
    {
        // The float Range includes both ends, so the defaults give a wait of 6 to 10 s.
        float waitDuration = Random.Range(minDuration, maxDuration);

        Invoke("ShowSpider", waitDuration);
    }

    void ShowSpider()
    {
        Vector3 targetPos = GetARandomTargetPos();

        transform.localPosition = new Vector3(targetPos.x, 0, 0);

        imageAnimator.Play(SPIDER_WALK);

        raycastReceiver.OnTouch += OnTapped;

        transform.DOLocalMoveZ(targetPos.z, 3f).OnComplete(SpiderIdle);

        Invoke("PlaySpiderAppearSound", 1.5f);
    }

    void PlaySpiderAppearSound()
    {
        soundPlayer.Play("S_SpiderAppear");
    }

    void OnDestroy()
    {
        KillTweenAndSetSpiderInvisible();
    }


    void KillTweenAndSetSpiderInvisible()
    {
        // Moves the spider to world Z 30 when it is destroyed.
        transform.position = Vector3.forward * 30f;
    }

    void SpiderIdle()
    {
        currentState = State.Idle;

        imageAnimator.Play(LOOK_UP_ANIMATION);

        float stayTime = Random.Range(4f, 7f);

        Invoke("HideSpider", stayTime);
    }

    Vector3 GetARandomTargetPos()
    {
        // The integer Range excludes its maximum, so any element can be chosen; the array must not
        // be empty.
        int randomIndex = Random.Range(0, targetPosArray.Length);

        return targetPosArray[randomIndex].localPosition;
    }


}
