using UnityEngine;
using System.Collections.Generic;

namespace ZenvoRix {
/// <summary>
/// Hands the touches of each frame (DPInput.Touches) on as events: a touch that begins raises OnTouchDown,
/// one that moves or holds raises OnTouching, one that ends or is cancelled raises OnTouchUp. A touch that
/// begins over the UI belongs to the UI: none of its events is raised. The sender creates itself on first
/// use and lives across scene loads.
/// </summary>
public class DPTouchEventSender : MonoBehaviour {

	public delegate void TouchHandler(DPTouch touch);
	public event TouchHandler OnTouchDown;
	public event TouchHandler OnTouching;
	public event TouchHandler OnTouchUp;

	static DPTouchEventSender instance;
	List<int> touchesOnUI = new List<int>();

	public static DPTouchEventSender Instance
	{
		get{
			if(instance == null)
			{
				GameObject go = new GameObject("DPTouchEventSender");
				instance = go.AddComponent<DPTouchEventSender>();
				DontDestroyOnLoad(go);
			}
			return instance;
		}
	}

	void OnDestroy()
	{
		if(this == instance)
		{
			DPRaycaster.ClearEvents();
			instance = null;
		}
	}

	void Update () {
		foreach(DPTouch touch in DPInput.Touches.ToArray())
		{
			if(touch.touchPhase == TouchPhase.Began && touch.isOverUI && !touchesOnUI.Contains(touch.fingerId))
			{
				touchesOnUI.Add(touch.fingerId);
			}
			bool ended = (touch.touchPhase == TouchPhase.Ended || touch.touchPhase == TouchPhase.Canceled);
			if(touchesOnUI.Contains(touch.fingerId))
			{
				if(ended)
				{
					touchesOnUI.Remove(touch.fingerId);
				}
				continue;
			}
			if(touch.touchPhase == TouchPhase.Began)
			{
				if(OnTouchDown != null)
				{
					OnTouchDown(touch);
				}
			}
			else if(ended)
			{
				if(OnTouchUp != null)
				{
					OnTouchUp(touch);
				}
			}
			else if(OnTouching != null)
			{
				OnTouching(touch);
			}
		}
	}
}
}
