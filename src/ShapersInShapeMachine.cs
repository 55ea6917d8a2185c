/*
 * Shows one shaper object at a time. ChangeToModel shrinks the current shaper over 0.2s, then
 * grows the named one over 0.2s. changeShapeDone fires only after both tweens end.
 */
using UnityEngine;
using DG.Tweening;

public class ShapersInShapeMachine : MonoBehaviour {

	public delegate void ChangeShapeEvent();
	public event ChangeShapeEvent changeShapeDone;

	[SerializeField]
	private GameObject[] shapers;
	private int currentShapeNum;


	public void RandomGenerateShape(string currentButtonModel)
	{
		int randomNum = Random.Range(0,shapers.Length);
		// Draws again until the chosen shaper's name differs from the button model's.
		while(shapers[randomNum].name == currentButtonModel)
		{
			randomNum = Random.Range(0, shapers.Length);
		}
		shapers[randomNum].SetActive(true);
		shapers[randomNum].GetComponent<Transform>().localScale = Vector3.one;
		currentShapeNum = randomNum;
	}

	public void ChangeToModel(string modelName)
	{
		// If no name matches, index 0 is used.
		int modelInt = 0;
		for (int i = 0; i < shapers.Length; i++) {
			if (shapers[i].name == modelName)
			{
				modelInt = i;
			}
		}
		// currentShapeNum is read inside the callbacks, so it only changes once the grow tween
		// ends.
		shapers[currentShapeNum].GetComponent<Transform>().DOScale(Vector3.zero, 0.2f)
			.OnComplete(()=>{
				shapers[currentShapeNum].SetActive(false);
				shapers[modelInt].SetActive(true);
				shapers[modelInt].GetComponent<Transform>().DOScale(Vector3.one,0.2f).OnComplete(()=>{
					currentShapeNum = modelInt;
					if (changeShapeDone!=null)
					{
						changeShapeDone();
					}					
				});
			});
	}

	public GameObject GetCurrentShaper()
	{
		return shapers[currentShapeNum];
	}
}
