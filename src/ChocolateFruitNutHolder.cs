/*
 * A slot that holds at most one fruit or nut. Awake finds a template child by its SphereCollider
 * and hides it. Respawn clones that template into a filled slot, or destroys the held piece if the
 * slot is meant to start empty. Add and RemoveFruitNut hand pieces in and out with scale tweens,
 * and MoveFruitNut bounces the held piece as a hint.
 */
using DG.Tweening;
using UnityEngine;

public class ChocolateFruitNutHolder : MonoBehaviour
{
	[SerializeField]
	private bool isEmptySlot;

	private Transform originalFruitNut;

	private Transform fruitNutToTake;

	private void Awake()
	{
		SphereCollider fruitNutCollider = GetComponentInChildren<SphereCollider>();
		if (fruitNutCollider)
		{
			originalFruitNut = fruitNutCollider.transform;
			originalFruitNut.gameObject.SetActive(false);
		}
	}

	public void Respawn()
	{
		if (isEmptySlot)
		{
			if (fruitNutToTake)
			{
				Object.Destroy(fruitNutToTake.gameObject);
			}
		}
		else
		{
			// The clone takes the template's pose and parent, so a slot that starts filled needs
			// the template child.
			GameObject newFruitNut = Object.Instantiate(originalFruitNut.gameObject, originalFruitNut.position, originalFruitNut.rotation);
			newFruitNut.transform.parent = originalFruitNut.parent;
			newFruitNut.SetActive(true);
			fruitNutToTake = newFruitNut.transform;
		}
	}

	public void Add(Transform newFruitNut)
	{
		fruitNutToTake = newFruitNut;
		newFruitNut.DOScale(1f, 0.2f);
		// The piece is parented first, so the zero local target is the slot's own origin.
		newFruitNut.parent = transform;
		fruitNutToTake.DOLocalMove(Vector3.zero, 0.2f);
	}

	public Transform GetFruitNut()
	{
		return fruitNutToTake;
	}

	public void RemoveFruitNut()
	{
		fruitNutToTake.DOScale(1.3f, 0.2f);
		// Only the reference is cleared. The piece stays where it is and just grows to 1.3 scale.
		fruitNutToTake = null;
	}

	public bool IsEmpty()
	{
		return fruitNutToTake == null;
	}

	public bool IsEmptySlot()
	{
		return isEmptySlot;
	}

	public void MoveFruitNut(float hintHeight, float hintDuration)
	{
		if (fruitNutToTake)
		{
			Collider fruitNutCollider = fruitNutToTake.GetComponent<Collider>();
			// The collider is off for the hint so the piece can't be grabbed while it bounces. The
			// OnComplete callback turns it back on.
			fruitNutCollider.enabled = false;
			Vector3 localPosition = fruitNutToTake.localPosition;
			Sequence sequence = DOTween.Sequence();
			// Two up-and-back cycles, so four legs of hintDuration each.
			for (int i = 0; i < 2; i++)
			{
				sequence.Append(fruitNutToTake.DOLocalMove(fruitNutToTake.InverseTransformPoint(Vector3.up * hintHeight + fruitNutToTake.TransformPoint(localPosition)), hintDuration));
				sequence.Append(fruitNutToTake.DOLocalMove(localPosition, hintDuration));
			}
			sequence.OnComplete(delegate
			{
				fruitNutCollider.enabled = true;
			});
			sequence.Play();
		}
	}
}
