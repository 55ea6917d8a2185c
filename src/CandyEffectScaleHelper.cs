using UnityEngine;
using System.Collections.Generic;

public class CandyEffectScaleHelper : MonoBehaviour {

    private Dictionary<ParticleSystem, float> particles;
    private Dictionary<TrailRenderer, float[]> trails;

    public void Initialize() {
        FindParticlesAndTrails();
        currentScale = transform.lossyScale;
        originalScale = transform.lossyScale;
    }

    void Update() {
        if (transform.lossyScale != currentScale) {
            currentScale = transform.lossyScale;
            ChangeScale();
        }
    }

    private Vector3 originalScale, currentScale;

    public void FindParticlesAndTrails() {
        particles = new Dictionary<ParticleSystem, float>();
        ParticleSystem[] result = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in result) {
            particles.Add(ps, ps.startSize);
        }

        trails = new Dictionary<TrailRenderer, float[]>();
        TrailRenderer[] result1 = GetComponentsInChildren<TrailRenderer>();
        foreach (TrailRenderer ps in result1) {
            float[] floats = new float[2];
            floats[0] = ps.startWidth;
            floats[1] = ps.endWidth;
            trails.Add(ps, floats);
        }
    }

    private void ChangeScale() {
        foreach (ParticleSystem ps in particles.Keys) {
            if (ps != null) {
                ps.startSize = particles[ps] / originalScale.x * currentScale.x;
            }
        }
        foreach (TrailRenderer ps in trails.Keys) {
            float[] startAndEnd = trails[ps];
            ps.startWidth = startAndEnd[0] / originalScale.x * currentScale.x;
            ps.endWidth = startAndEnd[1] / originalScale.x * currentScale.x;
        }
    }
}
