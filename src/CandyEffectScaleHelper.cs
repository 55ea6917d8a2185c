/*
 * Keeps child particle sizes and trail widths in proportion to the object's world scale.
 * Initialize records the starting sizes and the starting scale, and Update rescales the effects
 * whenever lossyScale changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class CandyEffectScaleHelper : MonoBehaviour {

    private Dictionary<ParticleSystem, float> particles;
    private Dictionary<TrailRenderer, float[]> trails;

    public void Initialize() {
        FindParticlesAndTrails();
        // Both scales start equal, so Update does nothing until the world scale moves away from
        // this baseline.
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
        // Rebuilds both maps from the current children, so calling this again replaces every size
        // recorded earlier.
        particles = new Dictionary<ParticleSystem, float>();
        ParticleSystem[] particleSystems = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in particleSystems) {
            particles.Add(ps, ps.startSize);
        }

        trails = new Dictionary<TrailRenderer, float[]>();
        TrailRenderer[] trailRenderers = GetComponentsInChildren<TrailRenderer>();
        foreach (TrailRenderer trail in trailRenderers) {
            float[] floats = new float[2];
            floats[0] = trail.startWidth;
            floats[1] = trail.endWidth;
            trails.Add(trail, floats);
        }
    }

    private void ChangeScale() {
        foreach (ParticleSystem ps in particles.Keys) {
            if (ps != null) {
                // Only the x component is used. For example, a start size of 0.5 recorded at scale
                // 0.4 becomes 0.5 / 0.4 * 0.28 = 0.35 at scale 0.28.
                ps.startSize = particles[ps] / originalScale.x * currentScale.x;
            }
        }
        foreach (TrailRenderer trail in trails.Keys) {
            float[] startAndEnd = trails[trail];
            trail.startWidth = startAndEnd[0] / originalScale.x * currentScale.x;
            trail.endWidth = startAndEnd[1] / originalScale.x * currentScale.x;
        }
    }
}
