/*
 * Plays a surface sound when a result-screen candy hits this collider. Pipes choose a drop sound
 * from the candy's name, while plates and tables use fixed sounds.
 */
using UnityEngine;

public class CandyCollisionSound : MonoBehaviour {
	[SerializeField]
	SoundType type;
	[SerializeField]
	bool playOnce;

	private enum SoundType {
		Pipe = 0,
		Plate = 1,
		Table = 2,
	}

	void OnCollisionEnter (Collision c) {
		CandyInResultScreen candy = c.gameObject.GetComponent<CandyInResultScreen> ();
		if (candy != null) {
			string soundName = string.Empty;
			if (type == SoundType.Pipe) {
				soundName = "chewinggumdrop";
				if (candy.name.ToLower ().Contains ("chocolate")) {
					soundName = "chocolatedrop";
				} else if (candy.name.ToLower ().Contains ("wine")) {
					soundName = "winegumdrop";
				}
			} else if (type == SoundType.Plate) {
				soundName = "candyinplate";
			} else {
				soundName = "candyintable";
			}
			ResultScreenScene.Instance.ResultSceneSoundPlayer.Play (soundName);
			// With playOnce set, this component removes itself, so later collisions play nothing.
			if (playOnce) {
				DestroyImmediate (this);
			}
		}
	}
}
