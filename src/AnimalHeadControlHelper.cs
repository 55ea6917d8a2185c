using ZenvoRix;
using UnityEngine;

public class AnimalHeadControlHelper
{
	RoomCharacterHead[] heads;

	bool following;

	bool followFinger;

	float[] maxHeadRotateSpeed;

	float[] maxHeadOffset;

	float startFollowDelay;

	Vector3 lookAtPosition;

	Candy candyToLookAt;

	public bool IsFollowing
	{
		get { return followFinger; }
	}

	public AnimalHeadControlHelper(RoomCharacterHead[] heads)
	{
		this.heads = heads;

		maxHeadRotateSpeed = new float[heads.Length];
		maxHeadOffset = new float[heads.Length];
		
		for (int i = 0; i < heads.Length; i++)
		{
			maxHeadRotateSpeed[i] = heads[i].rotationSpeed;
			maxHeadOffset[i] = heads[i].offset;
		}

		// event touch
		DPTouchEventSender.Instance.OnTouchDown += HandleOnTouchDown;
		DPTouchEventSender.Instance.OnTouchUp += HandleOnTouchUp;
	}

	/// <summary>	
	/// Starts look follow
	/// </summary>
	public void StartFollow()
	{
		followFinger = true;

		for (int i = 0; i < heads.Length; i++)
		{
			heads[i].rotationSpeed = 0f;
			heads[i].offset = 0f;
		}
	}

	/// <summary>
	/// Stops look follow
	/// </summary>
	public void StopFollow()
	{
		followFinger = false;
		
		ResetHead();
	}

	/// <summary>
	/// Do update in Update of MonoBehaviour 
	/// </summary>
	public void DoUpdate()
	{
		TryFollowFingerInUpdate();
	}

	/// <summary>
	/// Gets the remaining candy
	/// </summary>
	public Candy GetRemainingCandy()
	{
		Candy lookAtCandy = null;
		
		var resultScreenScene = GameScene.CurrentScene as ResultScreenScene;
		if (resultScreenScene != null)
		{
			lookAtCandy = resultScreenScene.GetRandomCandy();
		}
		
		return lookAtCandy;
	}

	/// <summary>
	/// Clears event
	/// </summary>
	public void ClearEvent()
	{	
		// event touch
		if (DPTouchEventSender.Instance != null)
		{
			DPTouchEventSender.Instance.OnTouchDown -= HandleOnTouchDown;
			DPTouchEventSender.Instance.OnTouchUp -= HandleOnTouchUp;
		}		
	}

	/// <summary>
	/// Handles the touch down.
	/// </summary>
	/// <param name="touch">Touch.</param>
	void HandleOnTouchDown (DPTouch touch)
	{
		if (followFinger == false)
		{
			return;
		}

		if (touch.fingerId == 0)
		{
			following = true;
			startFollowDelay = 0.5f;

			for (int i = 0; i < heads.Length; i++)
			{
				heads[i].rotationSpeed = 0f;
			}
		}
	}
	
	/// <summary>
	/// Handles the touch up.
	/// </summary>
	/// <param name="touch">Touch.</param>
	void HandleOnTouchUp (DPTouch touch)
	{
		if (followFinger == false)
		{
			return;
		}
		
		if (touch.fingerId == 0)
		{
			following = false;
		}
	}

	/// <summary>
	/// Resets the head.
	/// </summary>
	void ResetHead()
	{
		following = false;

		for (int i = 0; i < heads.Length; i++)
		{
			heads[i].rotationSpeed = maxHeadRotateSpeed[i];
			heads[i].offset = maxHeadOffset[i];
			heads[i].StopLookingAt();
		}
	}

	/// <summary>
	/// Tries the look at in update.
	/// </summary>
	void TryFollowFingerInUpdate()
	{
		if (followFinger == false)
		{
			return;
		}

		lookAtPosition = GetLookAtPosition();
		
		for (int i = 0; i < heads.Length; i++)
		{
			heads[i].LookAt(lookAtPosition);

			if (heads[i].rotationSpeed < maxHeadRotateSpeed[i])
			{
				heads[i].rotationSpeed += maxHeadRotateSpeed[i] * Time.deltaTime;
			}
			
			if (heads[i].offset < maxHeadOffset[i])
			{
				heads[i].offset += maxHeadOffset[i] * Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// Gets the look at position.
	/// </summary>
	Vector3 GetLookAtPosition()
	{
		Vector3 lookAtPosition = Camera.main.transform.position;

		if (following && startFollowDelay <= 0f)
		{
			Vector3 touchPosition = (Vector3)DPInput.GetTouch(0).touchPosition;
			touchPosition.z = touchPosition.z + 10;
			lookAtPosition = Camera.main.ScreenToWorldPoint(touchPosition);
		}
		else
		{
			if (startFollowDelay > 0f)
			{
				startFollowDelay -= Time.deltaTime;
			}
			lookAtPosition = GetCandyPosition() + new Vector3(0, 0, -2);
		}

		return lookAtPosition;
	}

	/// <summary>
	/// Gets the candy position
	/// </summary>
	/// <returns>The candy position.</returns>
	Vector3 GetCandyPosition()
	{
		Vector3 candyPosition = Camera.main.transform.position;
		
		if (candyToLookAt == null)
		{
			candyToLookAt = GetRemainingCandy();
		}
		
		if (candyToLookAt != null)
		{
			candyPosition = candyToLookAt.transform.position;
		}
		
		return candyPosition;
	}
}
