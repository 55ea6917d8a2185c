/*
 * Exposes the scene's sound player through static calls by keeping the most recently awakened
 * instance in a static field. The field is cleared when that object is destroyed. Every static
 * method dereferences the instance, so the calls rely on a FactorySelectSounds object being alive
 * in the scene.
 */
using UnityEngine;
using ZenvoRix;

public class FactorySelectSounds : MonoBehaviour {

    [SerializeField]
    private SoundPlayer soundPlayer;

    void Awake() {
        instance = this;
    }

    void OnDestroy(){
        instance = null;
    }

    public static int Play (string soundName) {
        return instance.soundPlayer.Play(soundName);
    }

    public static void Stop (int sound, float fadeOut = -1.0f) {
        instance.soundPlayer.Stop(sound, fadeOut);
    }

    public static void Stop (string sound, float fadeOut = -1.0f) {
        instance.soundPlayer.Stop(sound, fadeOut);
    }

    public static bool IsSoundPlaying (string soundName) {
        return instance.soundPlayer.IsSoundPlaying(soundName);
    }

    public static void StopAllSound () {
        instance.soundPlayer.StopAll();
    }

    private static FactorySelectSounds instance;
}
