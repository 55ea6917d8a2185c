/*
 * Shows or hides dirt on a set of renderers by tweening a shader blend value. It tracks whether
 * the dirt is currently showing, so the juicer can toggle it on each run and Reset can restore the
 * state the object started with.
 */
using UnityEngine;
using DG.Tweening;

public class DirtyPartForJuicer : MonoBehaviour {
	[SerializeField]
	private Renderer[] renders;


	[SerializeField]
	private bool isUsed;
	private bool recordFirstIsUsed;
	// Use this for initialization
	void Start () {
		recordFirstIsUsed = isUsed;
	}
	public void Show(){
		foreach (var item in renders) {
			item.material.SetTextureOffset("_SecTex", new Vector2(Random.Range(0f,1f),0));
			item.material.DOFloat(1,"_Blend",4);
		}
		isUsed = true;
	}
	public void FadeAway(){
		foreach (var item in renders) {
			item.material.DOFloat(0,"_Blend",6);
		}
		isUsed = false;
	}

	public bool GetIsUsed(){
		return isUsed;
	}

	/// <summary>
	/// The tint only changes while the dirt is hidden, so a part that is showing keeps its old
	/// color until it fades.
	/// </summary>
	public void SetColor(Color col){
		if(!isUsed){
			foreach (var item in renders) {
				item.material.SetColor("_SecColor", col);
			}
		}
	}

	public void Reset(){
		FadeAway ();
		isUsed = recordFirstIsUsed;
	}


}
