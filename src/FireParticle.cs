/*
 * Shows a group of child fire particle systems. Play and Stop toggle the particles together with
 * their renderers. While playing, each material's _ScriptTime gets a random value every fireVolume
 * seconds. SetScale drives _FlameSize.
 */
using UnityEngine;
using DG.Tweening;

public class FireParticle : MonoBehaviour {

	private ParticleSystem[] fireParticles;
	
	public bool isPlayed = false;

	/// <summary>
	/// Indexed in step with fireParticles.
	/// </summary>
	private Renderer[] renders = new Renderer[6];
	private float fireVolumeTimeCounter;
	/// <summary>
	/// Interval in seconds between _ScriptTime updates.
	/// </summary>
	public float fireVolume = 0.05f;

	// Use this for initialization
	void Start () {
		fireParticles = GetComponentsInChildren<ParticleSystem>();
		for (int i = 0; i < fireParticles.Length; i++) {
			renders[i] = fireParticles[i].GetComponent<Renderer>();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (isPlayed && Time.time - fireVolumeTimeCounter > fireVolume)
		{
			for (int i = 0; i < fireParticles.Length; i++) {
				renders[i].material.SetFloat("_ScriptTime",Random.Range(0f,1f));
			}
			fireVolumeTimeCounter = Time.time;
		}
	}

	public void Play() {
		if (!isPlayed) {
			for (int i = 0; i < fireParticles.Length; i++) {
				renders[i].enabled = true;
				fireParticles[i].Play();
			}
			isPlayed = true;
			fireVolumeTimeCounter = Time.time;
		}
	}

	public void Stop()
	{
		if (isPlayed) {
			isPlayed = false;
			for (int i = 0; i < fireParticles.Length; i++) {
				renders[i].material.DOFloat(10f, "_FlameSize", 0.5f);
			}
			StopFire();
		}
	}

	public void SetScale(float scale)
	{
		for (int i = 0; i < fireParticles.Length; i++) {
			// Scale 0 gives size 10 and scale 1 gives 0.87, so a larger scale lowers _FlameSize.
			renders[i].material.SetFloat("_FlameSize",10-9.13f*scale);
		}
	}

	private void StopFire()
	{
		for (int i = 0; i < fireParticles.Length; i++) {
			renders[i].enabled = false;
			fireParticles[i].Stop();
		}
	}
}
