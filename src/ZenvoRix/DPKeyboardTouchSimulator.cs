/*
 * Lets the keyboard emulate one touch in the editor. A single instance survives scene loads, while
 * duplicates and any copy outside the editor destroy themselves. Holding right Alt feeds DPInput
 * fake touches with fingerId -2 at a screen-space cursor that the arrow keys move, and the gizmo
 * draws that cursor as a small sphere just past the main camera's near plane.
 */
using UnityEngine;

namespace ZenvoRix {
public class DPKeyboardTouchSimulator : MonoBehaviour {

	public static DPKeyboardTouchSimulator instance { get; private set; }

	Vector2 currentPosition = Vector2.zero;
	Vector2 previousPosition = Vector2.zero;
	public float speed = 50.0f;
	[Range(0f, 0.05f)]
	public float radius = 0.05f;

	void Start () {
		if(Application.isEditor && instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}
	void OnDestroy()
	{
		if(this == instance)
		{
			instance = null;
		}
	}

	void OnDrawGizmos()
	{
		if(Application.isPlaying)
		{
			Vector3 worldPos = Camera.main.ScreenToWorldPoint(new Vector3(currentPosition.x, currentPosition.y, Camera.main.nearClipPlane + radius));
			Gizmos.DrawSphere(worldPos, radius);
		}
	}
	void Update () {
		if(Application.isEditor)
		{
			// Copied before the touch is built and before the arrows move the cursor, so each fake
			// touch has a zero delta and this frame's movement shows only in the next touch's
			// position.
			previousPosition = currentPosition;
			if(Input.GetKeyDown(KeyCode.RightAlt))
			{
				DPInput.AddFakeTouch(new DPTouch(-2, TouchPhase.Began, currentPosition, (currentPosition - previousPosition), Time.deltaTime, false, true));
			}
			else if(Input.GetKeyUp(KeyCode.RightAlt))
			{
				DPInput.AddFakeTouch(new DPTouch(-2, TouchPhase.Ended, currentPosition, (currentPosition - previousPosition), Time.deltaTime, false, true));
			}
			else if(Input.GetKey(KeyCode.RightAlt))
			{
				DPInput.AddFakeTouch(new DPTouch(-2, TouchPhase.Stationary, currentPosition, (currentPosition - previousPosition), Time.deltaTime, false, true));
			}
			
			if (Input.GetKey(KeyCode.LeftArrow))
			{
				// speed is in screen pixels per second: at 50, holding an arrow for half a second
				// moves the cursor 25 pixels.
				currentPosition -= (Vector2.right * Time.deltaTime * speed);
			}
			if (Input.GetKey(KeyCode.RightArrow))
			{
				currentPosition += (Vector2.right * Time.deltaTime * speed);
			}
			if (Input.GetKey(KeyCode.DownArrow))
			{
				currentPosition -= (Vector2.up * Time.deltaTime * speed);
			}
			if (Input.GetKey(KeyCode.UpArrow))
			{
				currentPosition += (Vector2.up * Time.deltaTime * speed);
			}
			
			
		}
	}
}
}
