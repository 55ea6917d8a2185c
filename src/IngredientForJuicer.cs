/*
 * Subscribes a handler to the attached drag component's stop event when that component is present.
 */
using UnityEngine;

public class IngredientForJuicer : MonoBehaviour {

	private ZenvoRix.DPDragOnPlane drag;

	// Use this for initialization
	void Start () {
		drag = GetComponent<ZenvoRix.DPDragOnPlane> ();
		if (drag != null) {
			drag.OnDragStop += HandleOnDragStop;

		}
	}

	void HandleOnDragStop (ZenvoRix.DPDrag drag)
	{

	}
}
