/*
 * Watches the conveyor for the chocolate closest to the pickup point, lets the player take it with
 * a blinking button, and drops it into a row of buckets. Update decides each frame whether a
 * chocolate can be taken and sets the button's blinking or grey state to match. A button touch
 * pulls the chocolate off the conveyor and tweens it to the waiting point, then MoveCandy parents
 * it to the current bucket and Move shifts the bucket row. isBusy holds off new picks until Move
 * ends, and counter counts filled buckets until the result screen loads.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using ZenvoRix;
using UnityEngine;

public class ChocolateFinishedConveyorManager : MonoBehaviour
{
	[SerializeField]
	private ChocolateConveyorChecker conveyorChecker;

	[SerializeField]
	private Transform conveyorPoint;

	[SerializeField]
	private Transform waitingPoint;

	[SerializeField]
	private Transform buttonVisual;

	[SerializeField]
	private ChocolateButton chocolateButton;

	private DPRaycastReceiver button;

	[SerializeField]
	private Texture2D inactiveTexture;

	[SerializeField]
	private Transform[] firstBucketPoints;

	private int counter;

	[SerializeField]
	private Transform[] buckets;

	private Chocolate chocolateToPut;

	private Vector3 positionDifference;

	private bool isBusy;

	private bool canTakeChocolate;

	/// <summary>
	/// Static, so it is shared by every instance and outlives this object; Awake resets it. Once
	/// set, any chocolate on the conveyor counts as takeable.
	/// </summary>
	public static bool wasChocolateCustomised;

	[SerializeField]
	private float yOffset = 0.5f;

	[SerializeField]
	private float rotationSpeed = 30f;

	[SerializeField]
	private float moveTime = 0.5f;

	[SerializeField]
	private float timeDelay = 0.3f;

	private void Awake()
	{
		// Spacing between the first two buckets, which Move uses to lay out the whole row; at
		// least two buckets are needed.
		positionDifference = buckets[0].position - buckets[1].position;
		button = buttonVisual.GetComponent<DPRaycastReceiver>();
		button.OnTouch += OnButtonTouch;
		wasChocolateCustomised = false;
	}

	private void Start()
	{
		StartCoroutine(Move());
	}

	private void OnDestroy()
	{
		button.OnTouch -= OnButtonTouch;
	}

	private void Update()
	{
		// A chocolate is only offered while no transfer is running and the checker reports a
		// chocolate on the conveyor.
		if (!isBusy && counter <= buckets.Length && conveyorChecker.IsBusy())
		{
			chocolateToPut = conveyorChecker.GetClosestChocolate(conveyorPoint.position);
			// Takeable if it was customised or one was already taken, and only while it is not
			// being tweened.
			if ((chocolateToPut.IsCustomized() || wasChocolateCustomised) && !DOTween.IsTweening(chocolateToPut.MyTransform))
			{
				canTakeChocolate = true;
				if (!chocolateButton.IsBlinking())
				{
					chocolateButton.StartBlinking();
				}
			}
			else
			{
				canTakeChocolate = false;
				if (chocolateButton.IsBlinking())
				{
					chocolateButton.StopBlinking();
					// The button goes grey only before the first chocolate has been taken.
					if (!wasChocolateCustomised)
					{
						chocolateButton.MakeGrey(inactiveTexture);
					}
				}
			}
		}
		else
		{
			canTakeChocolate = false;
			if (chocolateButton.IsBlinking())
			{
				chocolateButton.StopBlinking();
				if (!wasChocolateCustomised)
				{
					chocolateButton.MakeGrey(inactiveTexture);
				}
			}
		}
	}

	private void OnButtonTouch(DPRaycastHit rayHit)
	{
		if (canTakeChocolate)
		{
			wasChocolateCustomised = true;
			// Stops Update from offering another chocolate until Move sets this back to false.
			isBusy = true;
			// Unregistered from the checkers and conveyor controllers, with physics and collider
			// off, so nothing else moves or picks it up during the transfer.
			ChocolateConveyorChecker.RemoveFromCheckers(chocolateToPut);
			Conveyor.RemoveFromControllers(chocolateToPut.GetComponent<CandyConveyorController>());
			chocolateToPut.DisablePhysics();
			Vector3[] path = new Vector3[2]
			{
				conveyorPoint.position,
				waitingPoint.position
			};
			// A 0.5 s path from the conveyor point to the waiting point; MoveCandy then hands it
			// to a bucket.
			chocolateToPut.MyTransform.DOPath(path, 0.5f).OnComplete(MoveCandy);
			chocolateToPut.MyCollider.enabled = false;
			ChocolateSounds.Play("ChocolateOnCart");
			CandyManager.AddCustomisedCandy(chocolateToPut);
		}
	}

	private IEnumerator Move()
	{
		ChocolateSounds.Play("ChocolateCartMove");
		// Each bucket i goes to firstBucketPoints[counter] minus i times the spacing, one bucket
		// started every timeDelay seconds. For example, with counter 1, bucket 2 goes to
		// firstBucketPoints[1] - 2 * positionDifference.
		for (int i = 0; i < buckets.Length; i++)
		{
			Vector3 position;
			if (i != 0)
			{
				position = firstBucketPoints[counter].position - i * positionDifference;
			}
			else
			{
				position = firstBucketPoints[counter].position;
			}
			if (i == counter)
			{
				buckets[i].DOMove(position, moveTime);
			}
			else
			{
				buckets[i].DOMove(position, moveTime, snapping: false);
			}
			yield return new WaitForSeconds(timeDelay);
		}
		isBusy = false;
		yield return null;
	}

	private void MoveCandy()
	{
		// Parented to the current bucket before counter is incremented below.
		chocolateToPut.MyTransform.parent = buckets[counter];
		// Settles yOffset above the bucket origin. The completion callback runs after counter++
		// has already run, so Move lays out the row using the new count.
		chocolateToPut.MyTransform.DOLocalMove(new Vector3(0f, yOffset, 0f), 0.3f).OnComplete(delegate
		{
			chocolateToPut.DisablePhysics();
			chocolateToPut.SetTaste(TasteType.Sweet);
			chocolateToPut.CleanTheChocolate();
			StartCoroutine(Move());
		});
		counter++;
		// After the last bucket is filled, the result screen loads one second later.
		if (counter == buckets.Length)
		{
			Invoke("GoToResultScreen", 1f);
		}
	}

	private void GoToResultScreen()
	{
		// Detached from the buckets and kept across the scene load, so the result screen still has
		// the customised candies.
		foreach (Candy candy in CandyManager.GetAllCustomisedCandies())
		{
			candy.MyTransform.parent = null;
			Object.DontDestroyOnLoad(candy.gameObject);
		}
		SceneLoader.LoadScene(SceneType.resultscreen);
	}
}
