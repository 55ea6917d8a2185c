/*
 * Marks a camera for touch raycasting: on Start it registers with DPRaycaster if a Camera is
 * attached, otherwise it logs an error, and it unregisters when destroyed. The default mask of -1
 * includes every layer.
 */
using UnityEngine;

namespace ZenvoRix {
public class DPRaycastCamera : MonoBehaviour {
	
	[SerializeField]
	float rayDistance = 1000.0f;
	public float RayDistance
	{
		get
		{
			return rayDistance;
		}
	}
	[SerializeField]
    LayerMask mask = -1;
	public LayerMask Mask
	{
		get
		{
			return mask;
		}
	}
	[SerializeField]
	bool debugRay = true;
	public bool DebugRay
	{
		get
		{
			return debugRay;
		}
	}
	
	void Start () {
		if(GetComponent<Camera>() != null)
		{
			DPRaycaster.AddRaycastCamera(this);
		}
		else
		{
			Debug.LogError("DPRaycastCamera: no camera attached to " + gameObject.name);
		}
	}
	void OnDestroy()
	{
		DPRaycaster.RemoveRaycastCamera(this);	
	}
}
}
