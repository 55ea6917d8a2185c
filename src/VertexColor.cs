/*
 * Paints every vertex of the filter's shared mesh one color each frame, in the editor as well, by
 * writing a full colors32 array.
 */
using UnityEngine;

[ExecuteInEditMode]
public class VertexColor : MonoBehaviour {
    public MeshFilter meshFilter;
    public Color32 color;
	
	// Update is called once per frame
	void Update () {
        if (meshFilter != null)
        {
            Mesh m = meshFilter.sharedMesh;
            Vector3[] vertices = m.vertices;
            // One entry per vertex, so the colors line up with the vertices they belong to.
            Color32[] colors = new Color32[vertices.Length];
            for (int i = 0; i < vertices.Length; i++)
            {
                colors[i] = color;
            }
            m.colors32 = colors;
            meshFilter.sharedMesh = m;
        }
	}
}
