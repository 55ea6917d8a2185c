/*
 * Shifts every vertex of the mesh vertically by yOffset each frame, in the editor as well,
 * measuring from a stored copy of the first vertices seen.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ChangePivot : MonoBehaviour {

    [SerializeField]
    Vector3[] originalVertices;
    [SerializeField]
    MeshFilter meshFilter;
    Vector3[] newVert;
    [SerializeField]
    Mesh mesh;

    [SerializeField]
    float yOffset;

    void Update()
    {
        if (mesh == null && meshFilter != null)
        {
            mesh = meshFilter.sharedMesh;
        }

        // The first vertices are stored once and serialized, so the offset never stacks: original
        // y 1.0 with yOffset 0.5 gives 1.5 every frame, not 1.5, 2.0, 2.5.
        if (originalVertices.Length == 0 && mesh != null)
        {
            originalVertices = mesh.vertices;
        }
        if (originalVertices.Length > 0 && mesh != null)
        {
            newVert = mesh.vertices;
            for (int i = 0; i < mesh.vertices.Length; i++)
            {
                newVert[i].y = originalVertices[i].y + yOffset;
            }
            mesh.vertices = newVert;
            Debug.Log("changed");
        }
    }
}
