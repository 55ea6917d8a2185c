/*
 * Raises the pool's water once the pipe's bottom water has finished spreading. On that event it
 * sets the water surface 0.02 above the pipe's water level, enables Water and starts rising.
 * waterReached is raised a single time per Reset.
 */
using UnityEngine;

public class WaterInPool : MonoBehaviour {

	public delegate void WaterHandler();
	public event WaterHandler waterReached;

	[SerializeField]
	private Transform maxHeight;

	[SerializeField]
	private Transform waterReach;

	[SerializeField]
	private Renderer waterRender;

	public float increaseSpeed;

	private bool isIncreaseStart = false;
	private Transform thisTransform;
	private Vector3 startPosition;
	private bool isWaterReachedDispatched = false;
	private bool isColorChangeStart = false;
	private float startT;
	private Color currentColor;
	private Color aimColor;
	private WaterFromPipe waterFromPipe;
	private Vector3 waterStartPosition;
	private bool isMachineOut = false;

	// Use this for initialization
	void Start () {
		thisTransform = GetComponent<Transform>();
		startPosition = thisTransform.localPosition;
		waterFromPipe = GetComponentInChildren<WaterFromPipe>();
		waterFromPipe.OnWaterStrenched+=HandleOnWaterStrenched;
		waterStartPosition = waterRender.transform.localPosition;
	}

	void HandleOnWaterStrenched ()
	{
		Transform waterLevel = waterFromPipe.GetWaterLevel();
		// Sets the surface 0.02 above the bottom water's world height.
		waterRender.transform.position = waterRender.transform.position.CopyChangeY(waterLevel.position.y+0.02f);
		waterRender.GetComponent<Water>().Enable();
		isIncreaseStart = true;
	}

	// Update is called once per frame
	void Update () {
		if (!isMachineOut) {
			// Rises in world space at increaseSpeed units per second until it passes maxHeight.
			if (thisTransform.position.y < maxHeight.position.y && isIncreaseStart) {
				thisTransform.Translate(Vector3.up*Time.deltaTime*increaseSpeed,Space.World);
				// Dispatch flag keeps waterReached from firing more than once until Reset.
				if (!isWaterReachedDispatched)
				{
					if (thisTransform.position.y > waterReach.position.y)
					{
						isWaterReachedDispatched = true;
						if (waterReached!=null)
						{
							waterReached();
						}
					}
				}
			}
		}
	}

	public Color GetWaterCurrentColor()
	{
		return waterRender.material.GetColor("_TintColor");
	}

	public void SetIsMachineOut()
	{
		// Freezes the rise until Reset clears it.
		isMachineOut = true;
	}

	public void StartIncrease()
	{
		
	}

	public void StopIncrease()
	{
		isIncreaseStart = false;
	}

	public void Reset()
	{
		isMachineOut = false;
		isIncreaseStart = false;
		isWaterReachedDispatched = false;
		// Returns both transforms to their start-up local positions and disables Water.
		thisTransform.localPosition = startPosition;
		waterRender.transform.localPosition = waterStartPosition;
		waterRender.GetComponent<Water>().Disable();
	}
}
