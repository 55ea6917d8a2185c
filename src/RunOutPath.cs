/*
 * Draws red editor gizmo lines joining the configured points in order.
 */
using UnityEngine;
public class RunOutPath : MonoBehaviour {
	[SerializeField]
	Transform[] points;

	void OnDrawGizmos () {
		Gizmos.color = Color.red;
		for (int i = 1; i < points.Length; i++) {
			Gizmos.DrawLine (points[i - 1].position, points[i].position);
		}
	}
}
