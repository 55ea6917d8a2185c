/*
 * Serializable clip data that ImageAnimator reads: the sprite frames, the lookup name, the frame
 * rate and the loop mode.
 */
using UnityEngine;

[System.Serializable]
public class ImageAnimationClip
{
    public enum AnimationTypes { PlayOnce, Looping }

    public Sprite[] Frames;
    public AnimationTypes AnimationType;
    public string ClipName = "Clip_00";
    public float FPS = 12.5f;
}
