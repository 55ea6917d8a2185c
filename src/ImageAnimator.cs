/*
 * Plays named sprite clips by handing their frames to the sibling ImageFrameAnimator and stepping
 * its CurrentFrame from a coroutine. A PlayOnce clip halts on its last frame and raises
 * OnAnimationDone with the clip name. A looping clip never finishes.
 */
using UnityEngine;
using System.Collections;
using System;

[RequireComponent(typeof(ImageFrameAnimator))]
public class ImageAnimator : MonoBehaviour
{
    public Action<string> OnAnimationDone;

    [SerializeField]
    private ImageAnimationClip[] clips;
    private bool isPlaying;
    private ImageFrameAnimator frameAnimator;
    private ImageAnimationClip currentClip;
    private int counter;

    public bool IsPlaying
    {
        get
        {
            return isPlaying;
        }
    }

    public void Play(string clipName)
    {
        ImageAnimationClip clip = GetClip(clipName);

        if (clip == null)
        {
            Debug.LogWarning("Could not find clip: " + clipName);
            return;
        }

        // Stop also fetches and caches frameAnimator on the first call, so it must run before
        // LoadClip uses that field.
        Stop();

        currentClip = clip;
        LoadClip();

        isPlaying = true;

        counter = 0;

        // A coroutine cannot start on an inactive object; then isPlaying stays true but no frame
        // advances. At the default 12.5 FPS the interval is 0.08 seconds.
        if (gameObject.activeInHierarchy)
            StartCoroutine(UpdateFrames(1 / currentClip.FPS));
    }

    private ImageAnimationClip GetClip(string clipName)
    {
        // Returns the first clip whose name matches exactly, so later duplicates are never
        // reached; null means no match.
        for (int i = 0; i < clips.Length; i++)
        {
            if (clips[i].ClipName == clipName)
                return clips[i];
        }
        return null;
    }

    private void LoadClip()
    {
        frameAnimator.Frames = currentClip.Frames;

        RefreshFrameAnimator();
    }

    private void RefreshFrameAnimator()
    {
        // Refresh the component, so that it will change the mesh if mesh is not nessesary. 
        frameAnimator.enabled = false;
        frameAnimator.enabled = true;
    }

    public void Stop()
    {
        if (frameAnimator == null)
            frameAnimator = GetComponent<ImageFrameAnimator>();

        isPlaying = false;
        frameAnimator.CurrentFrame = 0;

        StopAllCoroutines();
    }

    private IEnumerator UpdateFrames(float timeInterval)
    {
        yield return new WaitForSeconds(timeInterval);

        // Example: a 4-frame PlayOnce clip steps the counter to 1, 2 and 3, then the test fails
        // and the clip ends on frame 3. A looping clip wraps from 3 back to 0 through the modulo.
        while ((counter < (frameAnimator.Frames.Length - 1)) || (currentClip.AnimationType == ImageAnimationClip.AnimationTypes.Looping))
        {
            counter = (counter + 1) % frameAnimator.Frames.Length;

            frameAnimator.CurrentFrame = counter;

            yield return new WaitForSeconds(timeInterval);
        }

        isPlaying = false;
        AnimationDone(currentClip.ClipName);
    }

    private void AnimationDone(string animationId)
    {
        if (OnAnimationDone != null)
            OnAnimationDone(animationId);
    }
}
