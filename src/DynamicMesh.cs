/*
 * Holds a mesh whose vertices are copied from a list of corner transforms every frame. StartUp
 * builds a triangle fan cap with an extra center vertex, and StartUpNew builds a four-corner quad;
 * newObj records which one so Restart and LateUpdate can rebuild the same layout. The mesh object
 * sits at the parent's origin, so corner local positions serve directly as vertex positions.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class DynamicMesh : MonoBehaviour
{
    public Mesh mesh;
    public Transform[] corners;
    public MeshFilter filter;
    public Vector3[] newVertices;
    public int[] newTriangles;
    public Vector2[] newUV;


    public bool newObj;
    public bool visible = true;

    void Start()
    {
        // Start runs after StartUp or StartUpNew has filled corners, and rebuilds the mesh from
        // the stored vertices.
        if (corners.Length != 0)
            Restart();
    }

    public void Restart()
    {
        filter.mesh = new Mesh();
        mesh = filter.sharedMesh;
        mesh.Clear();
        mesh.vertices = newVertices;

        if (newObj)
        {
            SetUpUVNew();
            mesh.uv = newUV;
            SetUpTriesNew();
        } else
        {
            SetUpUV();
            mesh.uv = newUV;
            SetUpTries();
        }

        mesh.triangles = newTriangles;
        // Reads the vertices back so the per-frame copy edits the array that matches the mesh.
        newVertices = filter.sharedMesh.vertices;
    }
    public void StartUp(List<Transform> cornerObjects, Transform newParent, List<Material> newMats)
    {
        this.transform.parent = newParent;
        // With a zero offset, mesh space equals the center body's space, where the corner
        // positions are measured.
        this.transform.localPosition = Vector3.zero;

        filter = gameObject.AddComponent<MeshFilter>();
        filter.mesh = new Mesh();
        mesh = filter.mesh;
        gameObject.AddComponent<MeshRenderer>();

        Material[] newM = new Material[2];
        for (int i = 0; i < newMats.Count; i++)
        {
            newM[i] = newMats[i];
        }

        GetComponent<MeshRenderer>().materials = newM;


        corners = new Transform[cornerObjects.Count];
        for (int i = 0; i < cornerObjects.Count; i++)
        {
            corners[i] = cornerObjects[i];
        }

        mesh.Clear();

        // The extra last vertex is the fan center; nothing ever writes it, so it stays at the
        // center body's origin.
        newVertices = new Vector3[cornerObjects.Count + 1];
        // All vertices start at zero, so the cap is flat until the first LateUpdate moves them to
        // the corners.
        newTriangles = new int[cornerObjects.Count * 3];
        newUV = new Vector2[newVertices.Length];

        mesh.vertices = newVertices;

        SetUpUV();
        mesh.uv = newUV;
        SetUpTries();

        mesh.triangles = newTriangles;
        newVertices = filter.mesh.vertices;
    }

    public void StartUpNew(List<Transform> cornerObjects, Transform newParent, List<Material> newMats)
    {
        newObj = true;

        this.transform.parent = newParent;
        this.transform.localPosition = Vector3.zero;

        filter = gameObject.AddComponent<MeshFilter>();
        filter.mesh = new Mesh();
        mesh = filter.mesh;
        gameObject.AddComponent<MeshRenderer>();

        Material[] newM = new Material[2];
        for (int i = 0; i < newMats.Count; i++)
        {
            newM[i] = newMats[i];
        }

        GetComponent<MeshRenderer>().materials = newM;


        corners = new Transform[cornerObjects.Count];
        for (int i = 0; i < cornerObjects.Count; i++)
        {
            corners[i] = cornerObjects[i];
        }

        mesh.Clear();

        newVertices = new Vector3[cornerObjects.Count];
        newTriangles = new int[6];
        newUV = new Vector2[newVertices.Length];

        mesh.vertices = newVertices;

        SetUpUVNew();
        mesh.uv = newUV;
        SetUpTriesNew();

        mesh.triangles = newTriangles;
        newVertices = filter.mesh.vertices;
    }

    /// <summary>
    /// Fans out from the center vertex; with 4 corners the triangles are (4,0,1), (4,1,2), (4,2,3),
    /// and the closing one is (4,3,0).
    /// </summary>
    private void SetUpTries()
    {
        int x = 0;
        for (int i = 0; i < corners.Length - 1; i++)
        {
            x = i * 3;

            newTriangles[x] = corners.Length;
            newTriangles[x + 1] = i;
            newTriangles[x + 2] = i + 1;
        }
        x = (corners.Length - 1) * 3;
        newTriangles[x] = corners.Length;
        newTriangles[x + 1] = corners.Length - 1;
        newTriangles[x + 2] = 0;
    }

    /// <summary>
    /// Splits the quad into triangles (1,2,0) and (0,2,3), which share the diagonal from corner 0
    /// to corner 2.
    /// </summary>
    private void SetUpTriesNew()
    {
        newTriangles[0] = 1;
        newTriangles[1] = 2;
        newTriangles[2] = 0;

        newTriangles[3] = 0;
        newTriangles[4] = 2;
        newTriangles[5] = 3;
    }

    private void SetUpUV()
    {
        // Rim vertices alternate between UV (1,1) and (0,1) in pairs; with 5 vertices, indices 0
        // to 3 are set and index 4, the center, gets (.5,.5).
        for (int i = 0; i < newUV.Length - 2; i += 2)
        {
            newUV[i] = new Vector2(1, 1);
            newUV[i + 1] = new Vector2(0, 1);
        }
        newUV[newUV.Length - 1] = new Vector2(.5f, .5f);
    }

    private void SetUpUVNew()
    {
        // Maps the four quad corners in order to the four corners of the texture.
        newUV[0] = new Vector2(0, 0);
        newUV[1] = new Vector2(0, 1);
        newUV[2] = new Vector2(1, 1);
        newUV[3] = new Vector2(1, 0);
    }

    void OnBecameInvisible()
    {
        visible = false;
    }

    void OnBecameVisible()
    {
        visible = true;
    }

    /// <summary>
    /// Runs after the frame's updates and only while visible, so hidden meshes skip the per-frame
    /// vertex copy.
    /// </summary>
    private void LateUpdate()
    {
        if (!Application.isPlaying)
            return;

        if (!visible)
            return;

        if (newObj)
        {
            for (int i = 0; i < corners.Length; i++)
            {
                newVertices[i] = corners[i].localPosition;
            }
        } else
        {
            for (int i = 0; i < corners.Length; i++)
            {
                newVertices[i] = corners[i].localPosition;
            }
        }
        filter.mesh.vertices = newVertices;
        filter.mesh.RecalculateBounds();
    }
}
