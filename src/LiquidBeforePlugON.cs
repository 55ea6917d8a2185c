/*
 * Collects every child particle system at start and plays them all together on request.
 */
using UnityEngine;
using DG.Tweening;

public class LiquidBeforePlugON : MonoBehaviour {

	private ParticleSystem[] particles;

	// Use this for initialization
	void Start () {
		particles = GetComponentsInChildren<ParticleSystem>();
	}

	public void Play()
	{
		foreach (ParticleSystem p in particles) {
			p.Play();
		}
	}
}
