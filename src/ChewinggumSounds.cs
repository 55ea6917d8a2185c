/*
 * Exposes one SoundPlayer through static calls. Whichever instance ran Awake last becomes the
 * target, and OnDestroy clears it, so every static call needs a live instance in the scene.
 */
using UnityEngine;
using ZenvoRix;
using DG.Tweening;

public class ChewinggumSounds : MonoBehaviour {

    [SerializeField]
    private SoundPlayer soundPlayer;

    static ChewinggumSounds instance;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

	/// <summary>
	/// Returns the player's id for this sound, which Stop(int) and SetPitch accept.
	/// </summary>
	public static int Play(string soundName)
    {
        return instance.soundPlayer.Play(soundName);
    }

    public static void Stop(int sound, float fadeOut = -1)
    {
        instance.soundPlayer.Stop(sound, fadeOut);
    }

    public static void Stop(string sound, float fadeOut = -1)
    {
        instance.soundPlayer.Stop(sound, fadeOut);
    }

    public static bool IsSoundPlaying(string soundName)
    {
        return instance.soundPlayer.IsSoundPlaying(soundName);
    }

    public static void StopAllSound()
    {
        instance.soundPlayer.StopAll();
    }

    public static void SetPitch(int soundEventID, float pitch)
    {
        instance.soundPlayer.SetPitch(soundEventID, pitch);
    }
}
