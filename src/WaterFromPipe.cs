/*
 * Animates a pipe's water stream through its material's _Animation value, with bubbles, splashes
 * and a looping sound. With the cork on, water in the bottom also moves and scales to a finish
 * point over 2 seconds, then raises OnWaterStrenched. Reset restores the start position, scale and
 * shader values.
 */
using UnityEngine;
using DG.Tweening;

public class WaterFromPipe : MonoBehaviour {

	public delegate void WaterFromPipeEvent();
	public event WaterFromPipeEvent OnWaterStrenched;

	[SerializeField]
	private Renderer waterFlow;

	[SerializeField]
	private ParticleSystem bubbles;

	[SerializeField]
	private ParticleSystem splashes;

	[SerializeField]
	private Renderer waterInBottom;

	[SerializeField]
	private Transform waterInBottomFinishPoint;


	private bool isPipeOn = false;
	private Vector3 waterInBottomStartPosition;
	private Vector3 waterInbottomStartScale;
	private bool isFlowStoped = false;
	// Use this for initialization
	void Start () {
		// Captured here so Reset can restore them.
		waterInBottomStartPosition = waterInBottom.transform.localPosition;
		waterInbottomStartScale = waterInBottom.transform.localScale;
	}

	public void Reset()
	{
		waterInBottom.enabled = false;
		waterInBottom.material.SetFloat("_Animation", 1);
		waterInBottom.transform.localPosition = waterInBottomStartPosition;
		waterInBottom.transform.localScale = waterInbottomStartScale;
		waterFlow.material.SetFloat("_Animation",0);
		isFlowStoped = false;
		isPipeOn = false;
	}

	public void StartFlowing(bool isCorkOn)
	{
		WinegumScene.Instance.winegumSoundPlayer.Play("WaterLoop");
		isPipeOn = true;
		isFlowStoped = false;
		PlayBubbleAndSplash();
		// Raises the stream's _Animation from its current value to 0.5 over one second.
		waterFlow.material.DOFloat(0.5f, "_Animation", 1f).OnComplete(()=>{
		});
		if (isCorkOn)
		{
			// Delays filling by 0.6s so the stream reaches the bottom first.
			Invoke("DisplayWaterInBottom", 0.6f);
		}

	}

	private void TweakWater()
	{
		isPipeOn = true;
		isFlowStoped = false;
		waterFlow.material.DOFloat(0.5f, "_Animation", 1f).OnComplete(()=>{
		});
		
		Invoke("PlayBubbleAndSplash",0.1f);
	}


	public void StopFlowing()
	{
		// Guarded so repeated calls do not restart the sound fade or tween.
		if (!isFlowStoped) {

            WinegumScene.Instance.winegumSoundPlayer.Stop("WaterLoop",0.5f);

            // Carries the stream to 1.15 over 1.5s, then snaps it back to 0 so the next start
            // begins from the beginning.
            waterFlow.material.DOFloat(1.15f, "_Animation", 1.5f).OnComplete(() => {
                waterFlow.material.SetFloat("_Animation", 0);
            });
            bubbles.Stop();
            splashes.Stop();
            isFlowStoped = true;
        }

	}

	public void DisplayWaterInBottom()
	{
		waterInBottom.enabled = true;
		waterInBottom.material.DOFloat(0.036f, "_Animation",2f);
		// The event fires when the move ends; the 2s scale tween ends at the same time.
		waterInBottom.transform.DOMove(waterInBottomFinishPoint.position,2f).OnComplete(()=>{
			if (OnWaterStrenched!=null)
			{
				OnWaterStrenched();
			}
		});
		waterInBottom.transform.DOScale(waterInBottomFinishPoint.lossyScale, 2f);
	}

	public Transform GetWaterLevel()
	{
		return waterInBottom.transform;
	}

	private void PlayBubbleAndSplash()
	{
		bubbles.Play();
		splashes.Play();
	}


}
