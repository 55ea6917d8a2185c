/*
 * Drives the juice stream visuals for the juicer. ChangeColor stores the target tint. StartFlow
 * tints the stream and both particle systems, animates the stream in, then grows and colors the
 * liquid pool at the bottom and finally enables the water collider. StopFlow animates the stream
 * out. The first ChangeColor after construction or Reset captures the starting transforms that
 * Reset later restores.
 */
using UnityEngine;
using DG.Tweening;

public class FlowForTaste : MonoBehaviour {

	[SerializeField]
	private Renderer flowRender;
	[SerializeField]
	private ParticleSystem bubble;
	[SerializeField]
	private ParticleSystem splash;
	[SerializeField]
	private Renderer waterInBottom;
	[SerializeField]
	private Transform waterInBottomFinishPoint;
	[SerializeField]
	private Transform waterSimulation; //this gameobject is a collider

	private bool isFlowStarted = false;

	private Renderer bubbleRender;
	private Renderer splashRender;
	private Color waterTargetColor;

	private Vector3 startScale;
	private Vector3 startPosition;
	private bool isFirstTime = true;

	private Transform _transform;

	private Vector3 waterSimulationStartPoint;

	private Color targetColor;

	public Transform MyTransform{
		get {
			if(_transform == null) {
				_transform = GetComponent<Transform>();
			}
			return _transform;
		}
		
	}



	


	public void StartFlow(){

		// The guard makes the juicer's per-frame calls harmless, so the tints, tweens and particle
		// Play run once per flow.
		if (!isFlowStarted) {
			flowRender.material.SetColor("_Color",waterTargetColor);
			if(bubbleRender == null){
				bubbleRender = bubble.GetComponent<Renderer>();
			}
			bubbleRender.material.SetColor("_Color",waterTargetColor);
			if(splashRender == null){
				splashRender = splash.GetComponent<Renderer>();
			}
			splashRender.material.SetColor("_Color",waterTargetColor);
			// The pool only starts moving once the stream animation reaches 0.5 after 0.2 s. The
			// water collider is enabled only after the pool's own 1 s animation ends.
			flowRender.material.DOFloat(0.5f,"_Animation", 0.2f).OnComplete(()=>{
				waterInBottom.transform.DOMove (waterInBottomFinishPoint.position, 1f);
				waterInBottom.transform.DOScale(waterInBottomFinishPoint.localScale, 1f);
				waterInBottom.enabled = true;
				waterInBottom.material.DOColor(waterTargetColor, 2f);
				waterInBottom.material.DOFloat(0.036f, "_Animation", 1f).OnComplete(()=>{
					waterSimulation.GetComponent<Water>().Enable();
					// Places the collider using the pool's current height plus 0.1.
					waterSimulation.transform.position = waterSimulation.transform.position.CopyChangeY(waterInBottom.transform.position.y + 0.1f);
				});
				});
			bubble.Play();
			splash.Play();
			isFlowStarted = true;
		}
	}

	public void StopFlow(){
		if(isFlowStarted){
			// The stream animates to 1.15 over 0.2 s, then snaps to 0 so the next StartFlow begins
			// from the start.
			flowRender.material.DOFloat(1.15f, "_Animation", 0.2f).OnComplete(()=>{
				flowRender.material.SetFloat("_Animation", 0f);
			});
			bubble.Stop();
			splash.Stop();
			isFlowStarted = false;

		}
	}

	public void ChangeColor(Color color){

		// Only the first color after a reset snapshots the start transforms and paints the pool
		// directly; later colors reach the pool through StartFlow's two-second DOColor.
		if (isFirstTime) {
			startScale = waterInBottom.transform.localScale;
			startPosition = waterInBottom.transform.localPosition;
			waterSimulationStartPoint = waterSimulation.transform.localPosition;
			waterInBottom.material.SetColor("_Color", color);
			isFirstTime = false;
		}
		waterTargetColor = color;
	}

	public void Reset(){
		// Reset leaves isFlowStarted unchanged, so StopFlow must already have run for a later
		// StartFlow to do anything.
		waterInBottom.material.SetFloat("_Animation", 1f);
		isFirstTime = true;
		waterInBottom.transform.localScale = startScale;
		waterInBottom.transform.localPosition = startPosition;
		waterInBottom.enabled = false;

		waterSimulation.transform.localPosition = waterSimulationStartPoint;
		waterSimulation.GetComponent<Water>().Disable();

	}


}
