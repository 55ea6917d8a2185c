/*
 * Runs the result-scene door. Five seconds after Start, it begins a knocking loop and listens for
 * taps. The first tap stops the knocking and opens the door, which tells ResultScreenScene to
 * start putting candy and hide the panda, plays the open animation and sound, and sends the
 * animals into the room.
 */
using System.Collections;
using UnityEngine;

public class ResultSceneBackgroundMgr : MonoBehaviour
{
    #region Fields
    [SerializeField]
    AnimalHelper animalHelper;

    [SerializeField]
    ParticleSystem knockDoorFx;

    [SerializeField]
    Animation doorAnimation;

    [SerializeField]
    ZenvoRix.DPRaycastReceiver raycastReceiver;

    const string DOOR_OPEN_ANIMATION = "anim_resultscene_door@Open";
    const string DOOR_CLOSE_ANIMATION = "";
    const string DOOR_RESET_ANIMATION = "";
    #endregion
    void Start()
    {
        Invoke("AbleToOpenDoor", 5f);
    }

    void AbleToOpenDoor()
    {
        // The coroutine is started by its name string so that StopCoroutine with the same string
        // can end it.
        StartCoroutine("LoopKnockDoor");

        raycastReceiver.OnTouch += OnDoorTapped;
    }

    IEnumerator LoopKnockDoor()
    {
        while (true)
        {
            yield return new WaitForSeconds(2f);

            // Each cycle is a 2 s pause followed by three knocks 0.5 s apart, so knocks recur
            // about every 3.5 s.
            for (int i = 0; i < 3; i++)
            {
                KnockDoor();
                yield return new WaitForSeconds(0.5f);
            }
        }
    }

    void KnockDoor()
    {
        knockDoorFx.Play();

        ResultScreenScene.Instance.ResultSceneSoundPlayer.Play("S_DoorKnock");
    }

    void OnDoorTapped(ZenvoRix.DPRaycastHit touch)
    {
        StopCoroutine("LoopKnockDoor");

        OpenDoor();

        // Unsubscribing makes the tap a one-shot, so the door opens only once from touch.
        raycastReceiver.OnTouch -= OnDoorTapped;
    }

    public void OpenDoor()
    {
        ResultScreenScene.Instance.PutCandy();
        ResultScreenScene.Instance.HidePandaWithDelay();
        knockDoorFx.Stop();
        doorAnimation.Play(DOOR_OPEN_ANIMATION);

        animalHelper.EnterRoom();

        ResultScreenScene.Instance.ResultSceneSoundPlayer.Play("S_DoorOpen");
    }
}
