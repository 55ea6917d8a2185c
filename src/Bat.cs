/*
 * Starts every ImageAnimator on the "BatFly" clip, then loops without end: it picks a random path
 * clip, plays it with a squeak and schedules the next pick 8 to 16 seconds later.
 */
using UnityEngine;

public class Bat : MonoBehaviour
{
    [SerializeField] ImageAnimator[] imageAnimator;
    [SerializeField] Animation pathAniamtion;
    [SerializeField] AnimationClip[] animations;
    [SerializeField] ZenvoRix.SoundPlayer soundPlayer;
    const string BAT_FLY = "BatFly";
    /// <summary>
    /// Starts at int.MinValue, so the first random pick is never rejected as a repeat.
    /// </summary>
    int lastAnimId = int.MinValue;

    void Start()
    {
        for (int i = 0; i < imageAnimator.Length; i++)
        {
            imageAnimator[i].Play(BAT_FLY);
        }

        PlayRandomAnimation();
    }

    void PlayRandomAnimation()
    {
        int rand = UnityEngine.Random.Range(0, animations.Length);
        // With a single clip the repeat check is skipped, since the reroll loop could never pick
        // anything else.
        if (animations.Length != 1)
        {
            while (rand == lastAnimId)
            {
                rand = UnityEngine.Random.Range(0, animations.Length);
            }
        }
        lastAnimId = rand;
        pathAniamtion.Play(animations[rand].name, PlayMode.StopAll);
        soundPlayer.Play("S_BatSqueek");
        float time = UnityEngine.Random.Range(8f, 16f);
        // Invoke finds the method by its name string, so renaming PlayRandomAnimation silently
        // ends the loop.
        Invoke("PlayRandomAnimation", time);
    }
}
