/*
 * Parses resolution strings such as width x height, turns each into the world-space corners of a
 * rectangle of that shape fitted to the current screen height, and draws those rectangles as gizmo
 * outlines. Update rebuilds the list every frame, in edit mode too, and OnDrawGizmos reads it.
 * Outlines with the same aspect ratio share one random color, which is kept in a dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ZalnoNix {
	public class AspectRatioData {
		public Vector3 lb;
		public Vector3 rb;
		public Vector3 lt;
		public Vector3 rt;
		public float aspectratio;
		public string name;
		public AspectRatioData (int width, int height, string resolution, Camera camera) {
			// Scales the rectangle to the full screen height and centers it: for a 1920x1080
			// screen and an entry of 1024x768, scale is 1.40625, so the corners span x from 240 to
			// 1680 and y from 0 to 1080.
			float scale = (float)Screen.height / (float)height;
			
			lb = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width / 2 - width * scale / 2, Screen.height / 2 - height * scale / 2, camera.nearClipPlane));
			rb = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width / 2 + width * scale / 2, Screen.height / 2 - height * scale / 2, camera.nearClipPlane));
			lt = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width / 2 - width * scale / 2, Screen.height / 2 + height * scale / 2, camera.nearClipPlane));
			rt = Camera.main.ScreenToWorldPoint (new Vector3 (Screen.width / 2 + width * scale / 2, Screen.height / 2 + height * scale / 2, camera.nearClipPlane));
			aspectratio = (float) width / (float) height;
			name = resolution;
		}
	}
	
	[ExecuteInEditMode]
	public class AspectRatioHelper : MonoBehaviour {
		public List<string> Resolutions;
		public List<AspectRatioData> data = new List<AspectRatioData>();
		private Dictionary<float, Color> aspects = new Dictionary<float, Color>();
		private char[] sep = {'x', ':'};
		
		void Update() {		
			if (Resolutions != null && Resolutions.Count > 0) {
				ReadData();
			}
		}
		
		private void ReadData() {
			data.Clear();
			
			foreach (string resolution in Resolutions) {
				// An entry with neither separator ends the whole read, so later entries are not
				// added this frame.
				if (!resolution.Contains("x") && !resolution.Contains(":")) {
					return;
				}
				
				string[] parts = resolution.Split(sep);	
				
				// A missing second part or a non-numeric part throws, and the catch skips only
				// that entry.
				try {
					int width = int.Parse(parts[0]);
					int height = int.Parse(parts[1]);
					float aspect = (float) width / (float) height;
					if (!aspects.ContainsKey(aspect)) {
						aspects.Add(aspect, new Color(Random.value, Random.value, Random.value));
					}
					
					Camera camera = GetComponent<Camera>();
					
					if (camera == null) {
						Debug.LogError("You need to attach this script to an object with a camera component !");
						continue;
					}
					
					data.Add(new AspectRatioData(width, height, resolution, camera));
				} catch (System.Exception) {}
			}
		}
		
		void OnDrawGizmos() {
			if (data != null) {
				foreach (AspectRatioData ratio in data) {
					Color color;
					if (!aspects.TryGetValue(ratio.aspectratio, out color)) {
						color = new Color(Random.value, Random.value, Random.value);
						aspects.Add(ratio.aspectratio, color);
					}
					
					Gizmos.color = color;
					
					Gizmos.DrawLine(ratio.lb, ratio.rb);
					Gizmos.DrawLine(ratio.rb, ratio.rt);
					Gizmos.DrawLine(ratio.rt, ratio.lt);
					Gizmos.DrawLine(ratio.lt, ratio.lb);
				}
			}
			
		}
	}
}
