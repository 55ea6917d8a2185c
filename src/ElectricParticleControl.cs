/*
 * Toggles an electric effect on every child renderer. Play shows the renderers and sets their
 * texture-sheet division to 4, Update writes a random value in [0, 5) to their animate property on
 * each frame while playing, and Stop hides them and sets the division back to 0.
 */
using UnityEngine;

public class ElectricParticleControl : MonoBehaviour {

	Renderer[] electrics;

	bool isPlaying;

	void Start () {
		electrics = GetComponentsInChildren<Renderer>();
	}

	void Update(){
		if(isPlaying){
			foreach(Renderer r in electrics){
				r.material.SetFloat("_AnimateTextureSheet", Random.Range(0f, 5f));
			}
		}
	}

	public void Play(){
		if(!isPlaying){
			foreach(Renderer r in electrics){
				r.enabled = true;
				r.material.SetFloat("_TextSheetDivision", 4);
			}
			isPlaying = true;
		}
	}

	public void Stop(){
		if(isPlaying){
			foreach(Renderer r in electrics){
				r.enabled = false;
				r.material.SetFloat("_TextSheetDivision", 0);
			}
			isPlaying = false;
		}
	}
}
