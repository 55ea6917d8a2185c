using UnityEngine;

namespace ZenvoRix {
/// <summary>
/// Rotates the object by dragging around the up axis of its drag center: the dragging of
/// ChocolateDragRotate, handed on as events that carry this component, with the angle turned since the
/// last Reset kept between minAngle and maxAngle (a drag past a limit stops at it).
/// </summary>
public class DPDragRotate : ChocolateDragRotate {

	public delegate void DragHandler(DPDragRotate dragRotate);
	public new event DragHandler OnDragStart;
	public event DragHandler OnDragStop;
	public event DragHandler OnDrag;

	[SerializeField]
	float minAngle = 0f;
	[SerializeField]
	float maxAngle = 270f;

	float currentAngle;

	void Start()
	{
		base.OnDragStart += HandleOnDragStart;
		OnDragEnd += HandleOnDragEnd;
		OnDragging += HandleOnDragging;
	}

	public float GetCurrentAngle()
	{
		return currentAngle;
	}

	public void Reset()
	{
		currentAngle = 0f;
	}

	void HandleOnDragStart()
	{
		if(OnDragStart != null)
		{
			OnDragStart(this);
		}
	}

	void HandleOnDragEnd()
	{
		if(OnDragStop != null)
		{
			OnDragStop(this);
		}
	}

	void HandleOnDragging(float angle)
	{
		float newAngle = Mathf.Clamp(currentAngle + angle, minAngle, maxAngle);
		if(newAngle != currentAngle + angle)
		{
			transform.Rotate(dragCenter.up, newAngle - (currentAngle + angle));
		}
		currentAngle = newAngle;
		if(OnDrag != null)
		{
			OnDrag(this);
		}
	}
}
}
