/*
 * A plain data object for one touch. The constructor copies its seven arguments into public fields
 * of the same names, which callers may change later.
 */
using UnityEngine;

namespace ZenvoRix {
public class DPTouch {

	public int fingerId;
	public TouchPhase touchPhase;
	public Vector2 touchPosition;
	public Vector2 deltaPosition;
	public float deltaTime;
	public bool isOverUI;
	public bool isFake;

	public DPTouch(int fingerId, TouchPhase touchPhase, Vector2 touchPosition, Vector2 deltaPosition, float deltaTime, bool isOverUI, bool isFake)
	{
		this.fingerId = fingerId;
		this.touchPhase = touchPhase;
		this.touchPosition = touchPosition;
		this.deltaPosition = deltaPosition;
		this.deltaTime = deltaTime;
		this.isOverUI = isOverUI;
		this.isFake = isFake;
	}
}
}
