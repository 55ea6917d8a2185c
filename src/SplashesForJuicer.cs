/*
 * Gathers every ParticleSystem under this object once in Start, so they can all be played or
 * tinted together.
 */
using UnityEngine;

public class SplashesForJuicer : MonoBehaviour {
    ParticleSystem[] splashes;

    void Start() {
        splashes = GetComponentsInChildren<ParticleSystem>();
    }

    public void Play() {
        foreach(ParticleSystem splash in splashes) {
            splash.Play();
        }
    }

    public void SetColor(Color color) {
        foreach(ParticleSystem ps in splashes) {
            // Only newly emitted particles take the new colour.
            ps.startColor = color;
        }
    }
}
