/*
 * Moves the result-screen camera. Once enough candies are followed, it tracks their average height
 * downward until it passes the end height, or until a 7-second timeout. It then raises
 * OnCameraReachTable, moves to the end position and, 1.5 seconds later, slides the pipes out.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
public class CameraInResultScreen : MonoBehaviour {
	public delegate void CameraHandler ();
	public event CameraHandler OnCameraReachTable;

	[SerializeField]
	int maxNumToFollow = 3;
	[SerializeField]
	float moveUpDuration = 0.3f;
	[SerializeField]
	Transform startPosition;
	[SerializeField]
	Transform endPosition;

	[SerializeField]
	Transform pipesOutPosition;
	[SerializeField]
	Transform pipes;
	[SerializeField]
	Collider topCollider;

	private List<Candy> candies = new List<Candy> ();
	private Transform thisTransform;
	private bool isPipeOut;
	private bool isStartMove;

	void Start () {
		if (!DPRemoteSettings.IsHalloweenEventEnabled) {
			transform.position = startPosition.position;
		}
	}

	void Update () {
		if (isStartMove) {
			Vector3 position = transform.position;
			// While the camera is above the end height, it drops to the mean y of the followed
			// candies, so candies at 4 and 2 give 3. It only moves when that mean is below the
			// start height.
			if (position.y > endPosition.position.y) {
				float targetY = 0f;
				foreach (Candy candy in candies) {
					targetY += candy.transform.position.y;
				}
				targetY = targetY / candies.Count;
				if (targetY < startPosition.position.y) {
					transform.position = transform.position.CopyChangeY (targetY);
				}
			} else {
				if (!isPipeOut) {
					CameraReachTable ();
				}	
			}
		}
	}

	public void MoveToStartPos () {
		thisTransform = GetComponent<Transform> ();
		thisTransform.DOMove (startPosition.position, moveUpDuration);
	}

	public void StartMove () {
		if (!isStartMove) {
			isStartMove = true;
			// This is the timeout fallback; CameraReachTable cancels it if the height check gets
			// there first.
			Invoke ("CameraReachTable", 7f);
		}
	}

	public void AddCandyToFollow (Candy candy) {
		candies.Add (candy);
		if (candies.Count >= maxNumToFollow) {
			StartMove ();
		}
	}

	void CameraReachTable () {
		CancelInvoke ("CameraReachTable");
		if (OnCameraReachTable != null) {
			OnCameraReachTable ();
		}
		Invoke ("MovePipeOut", 1.5f);
		// isPipeOut keeps Update from calling this again, and clearing isStartMove stops the
		// tracking.
		isPipeOut = true;
		isStartMove = false;
		transform.DOMove (endPosition.position, 0.5f);
	}

	void MovePipeOut () {
		pipes.DOMoveY (pipesOutPosition.position.y, 1f);
	}
}
