/*
 * Switches one trail effect on or off by toggling its TrailRenderer and its child particles'
 * emission. While on, it keeps the trail below its parent.
 */
using UnityEngine;
using DG.Tweening;

public class ChewinggumTrail : MonoBehaviour {

    [SerializeField]
    private Transform trailRenderer;

    [SerializeField]
    private Transform particles;

    private bool isEnabled;

    [SerializeField]
    private float yOffset = 0.5f;

	// Update is called once per frame
	void Update () {
        if (isEnabled) {
            // The offset is in world space: a parent at y 2 with yOffset 0.5 puts the trail at y
            // 1.5.
            trailRenderer.position = trailRenderer.parent.position - Vector3.up * yOffset;
        }
    }

    public void Enable() {
       foreach( ParticleSystem part in particles.GetComponentsInChildren<ParticleSystem>())
		{
		   part.enableEmission = true;		   
		}
        trailRenderer.GetComponent<TrailRenderer>().enabled = true;
        isEnabled = true;
    }

    public void Disable() {
        foreach( ParticleSystem part in particles.GetComponentsInChildren<ParticleSystem>())
		{
		   part.enableEmission = false;
		}
        trailRenderer.GetComponent<TrailRenderer>().enabled = false;
        isEnabled = false;
    }

    public void DisableTrailOffset() {
        // Stops the offsetting and snaps the trail to its parent's origin without touching the
        // renderer or the particles.
        isEnabled = false;
        trailRenderer.localPosition = Vector3.zero;
    }
}
