/*
 * Turns a candy into an EatReaction made of two Animator indices. The candy type comes from its
 * class or, failing that, from its lowercase name, and the taste comes from its TasteType.
 */
using UnityEngine;
[System.Serializable]
public class EatReaction
{
	public int candyType;
	public int taste;

	public EatReaction(int candyType = 0, int taste = 0)
	{
		this.candyType = candyType;
		this.taste = taste;
	}
}
public class EatReactionHelper {
	public EatReactionHelper () {
	}

	public EatReaction GetEatReaction (Candy candy) {
		//convert candy type to int
		int candyTypeIndex = GetCandyTypeIndex (candy);
		//convert taste type to int
		int tasteIndex = GetTasteIndex (candy.GetTaste ());
		return new EatReaction (candyTypeIndex, tasteIndex);
	}

	private int GetCandyTypeIndex (Candy candy) {
		int candyTypeIndex = 0;
		if (candy as Chewinggum != null) {
			// Chewing gum gets 0 or 1 at random, because int Random.Range excludes the upper
			// bound.
			candyTypeIndex = Random.Range(0, 2);
		} else if (candy as Chocolate != null) {
			candyTypeIndex = 2;
		} else if (candy as Winegum != null) {
			candyTypeIndex = 3;
		} else {
			// A name that matches nothing falls back to type 0.
			candyTypeIndex = CheckTypeByName (candy.gameObject.name.ToLower ());
		}
		return candyTypeIndex;
	}

	private int CheckTypeByName (string name) {
		int candyTypeIndex = 0;
		if (name.Contains ("chewing")) {
			candyTypeIndex = Random.Range (0, 2);
		} else if (name.Contains ("chocolate")) {
			candyTypeIndex = 2;
		} else if (name.Contains ("wine")) {
			candyTypeIndex = 3;
		}
		return candyTypeIndex;
	}

	private int GetTasteIndex (TasteType type) {
		// Tastes not listed map to 0, the same as Cool.
		int index = 0;
		switch (type) {
		case TasteType.Cool:
			index = 0;
			break;
		case TasteType.Sour:
			index = 1;
			break;
		case TasteType.Spicy:
			index = 2;
			break;
		case TasteType.Sweet:
			index = 3;
			break;
		}
		return index;
	}
}
