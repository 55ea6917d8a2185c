/*
 * A static front for the scene's sound player: Awake stores the latest instance, and each static
 * call forwards to it. Only IsSoundPlaying checks for a missing instance; the other calls need one
 * to exist.
 */
using UnityEngine;

public class ChocolateSounds : MonoBehaviour
{
    [SerializeField] private ZenvoRix.SoundPlayer soundPlayer;
    private static ChocolateSounds instance;

    private void Awake()
    {
        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
    }

    public static int Play(string soundName)
    {
        // The returned int is the id that the int overloads of Stop, SetPitch and SetVolume take.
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
        if (!instance)
            return false;

        return instance.soundPlayer.IsSoundPlaying(soundName);
    }

    public static void StopAllSound()
    {
        instance.soundPlayer.StopAll();
    }

    public static void SetPitch(int id, float pitch)
    {
        instance.soundPlayer.SetPitch(id, pitch);
    }

    public static void SetVolume(int id, float volume)
    {
        instance.soundPlayer.SetVolume(id, volume, false);
    }
}
