/*
 * Builds a soft prism at play start from an outline drawn in the editor, and in edit mode only
 * draws that outline. Start creates a floating center body with a compound of sphere colliders,
 * then a top and bottom corner body for each outline point, links them with springs, and finally
 * adds the cap and side meshes. The corner lists are filled by CreateStructure and then read by
 * LinkCorner and CreateMesh, so those calls must keep this order.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class DynamicBuilder : MonoBehaviour
{
    /// <summary>
    /// Outline markers, in order around the shape; their local positions become the corner offsets
    /// from the center body.
    /// </summary>
    public List<Transform> points;

    public Transform midPoint;
    public List<Transform> colliderPositions;
    public LineRenderer line;

    /// <summary>
    /// Top and bottom corners share an index, so cornersTop[i] sits directly above cornersBot[i].
    /// </summary>
    private List<GameObject> cornersTop;
    private List<GameObject> cornersBot;

    public GameObject curentlyBuilding;

    public List<GameObject> meshes;
    public List<Material> materials;

    public float height = 2;

    private void Start()
    {
        // The build runs only in play mode; in the editor the script just draws the outline in
        // Update.
        if (!Application.isPlaying)
            return;

        line.enabled = false;
        // Raises the center marker by half the height so the center body sits midway between the
        // cap planes.
        midPoint.localPosition += new Vector3(0, height / 2, 0);

        curentlyBuilding = new GameObject("Winegum: " + points.Count);
        curentlyBuilding.transform.position = midPoint.position;
        curentlyBuilding.AddComponent<Rigidbody>();

        // Each sphere takes half the marker's x scale as its radius and becomes a child of the
        // center body, so together they act as that body's compound collider.
        List<GameObject> ColliderObjects = new List<GameObject>();
        for (int i = 0; i < colliderPositions.Count; i++)
        {
            ColliderObjects.Add(new GameObject("ColidingSphere"));
            ColliderObjects[i].AddComponent<SphereCollider>();
            ColliderObjects[i].GetComponent<SphereCollider>().radius = colliderPositions[i].transform.localScale.x / 2f;
            ColliderObjects[i].transform.position = colliderPositions[i].position;
            ColliderObjects[i].transform.parent = curentlyBuilding.transform;
        }

        for (int i = 0; i < ColliderObjects.Count; i++)
        {
            for (int j = 0; j < ColliderObjects.Count; j++)
            {
                if (i != j)
                    Physics.IgnoreCollision(ColliderObjects[i].transform.GetComponent<SphereCollider>(), ColliderObjects[j].transform.GetComponent<SphereCollider>());
            }
        }


        // CreateMesh reads the corner lists that CreateStructure fills, so it must come second.
        CreateStructure();

        CreateMesh();
    }

    private void CreateStructure()
    {
        cornersTop = new List<GameObject>();
        cornersBot = new List<GameObject>();
        // All corners are created before any are linked, because LinkCorner looks up neighbours by
        // index.
        for (int i = 0; i < points.Count; i++)
        {
            GameObject[] cornerGameObjs = CreateCorners(points[i].localPosition);
            cornersTop.Add(cornerGameObjs[0]);
            cornersBot.Add(cornerGameObjs[1]);
        }

        // Ignores collisions between every pair of corner spheres, top and bottom, so the corners
        // never push each other apart and only the springs hold the shape.
        for (int i = 0; i < cornersTop.Count; i++)
        {
            LinkCorner(i);
        }

        //BotCollider
        for (int i = 0; i < cornersBot.Count; i++)
        {
            for (int j = 0; j < cornersBot.Count; j++)
            {
                if (i != j)
                    Physics.IgnoreCollision(cornersBot[i].transform.GetComponent<SphereCollider>(), cornersBot[j].transform.GetComponent<SphereCollider>());
            }
            for (int j = 0; j < cornersTop.Count; j++)
            {
                Physics.IgnoreCollision(cornersBot[i].transform.GetComponent<SphereCollider>(), cornersTop[j].transform.GetComponent<SphereCollider>());
            }
        }

        //TopCollider
        for (int i = 0; i < cornersTop.Count; i++)
        {
            for (int j = 0; j < cornersBot.Count; j++)
            {
                Physics.IgnoreCollision(cornersTop[i].transform.GetComponent<SphereCollider>(), cornersBot[j].transform.GetComponent<SphereCollider>());
            }
            for (int j = 0; j < cornersTop.Count; j++)
            {
                if (i != j)
                Physics.IgnoreCollision(cornersTop[i].transform.GetComponent<SphereCollider>(), cornersTop[j].transform.GetComponent<SphereCollider>());
            }
        }
    }

    /// <summary>
    /// Corner positions are local to the center body, half the height above and below the outline
    /// point; for height 2 and a point at (1,0,0) they land at (1,1,0) and (1,-1,0).
    /// </summary>
    private GameObject[] CreateCorners(Vector3 pos)
    {
        GameObject topCorner = new GameObject("Corner");
        GameObject botCorner = new GameObject("Corner");
        topCorner.transform.parent = curentlyBuilding.transform;
        botCorner.transform.parent = curentlyBuilding.transform;

        topCorner.AddComponent<Rigidbody>();
        botCorner.AddComponent<Rigidbody>();

        topCorner.AddComponent<SphereCollider>();
        botCorner.AddComponent<SphereCollider>();
        topCorner.GetComponent<SphereCollider>().radius = 0.2f;
        botCorner.GetComponent<SphereCollider>().radius = 0.2f;

        topCorner.transform.localPosition = pos + new Vector3(0, height / 2, 0);
        botCorner.transform.localPosition = pos - new Vector3(0, height / 2, 0);

        return new GameObject[] { topCorner, botCorner };
    }

    /// <summary>
    /// Wraps the neighbour indices around the ring; with 4 corners, corner 0 links left to 3 and
    /// corner 3 links right to 0.
    /// </summary>
    private void LinkCorner(int cornerNum)
    {
        int leftCorner = cornerNum - 1;
        int rightCorner = cornerNum + 1;

        if (leftCorner < 0)
            leftCorner = cornersTop.Count - 1;
        else if (rightCorner >= cornersTop.Count)
            rightCorner = 0;

        // Each top corner springs to the center, to the bottom corner below it, and to its two
        // ring neighbours; the bottom corner mirrors this upward.
        cornersTop[cornerNum].AddComponent<DynamicCorner>().StartUp(curentlyBuilding.transform, cornersBot[cornerNum].transform, cornersTop[leftCorner].transform, cornersTop[rightCorner].transform);
        cornersBot[cornerNum].AddComponent<DynamicCorner>().StartUp(curentlyBuilding.transform, cornersTop[cornerNum].transform, cornersBot[leftCorner].transform, cornersBot[rightCorner].transform);
    }

    private void CreateMesh()
    {
        List<Transform> cornerTemp = new List<Transform>();


        // The top cap takes corners in reverse order, which flips its triangle winding against the
        // bottom cap so the two caps face opposite ways.
        for (int i = cornersTop.Count - 1; i > -1; i--)
        {
            cornerTemp.Add(cornersTop[i].transform);
        }

        TranslateMesh(cornerTemp);

        // TranslateMesh cleared the list, so this holds only the bottom corners, in forward order.
        for (int i = 0; i < cornersBot.Count; i++)
        {
            cornerTemp.Add(cornersBot[i].transform);
        }

        TranslateMesh(cornerTemp);

        cornerTemp.Clear();

        // Each side quad is ordered top i, top i+1, bottom i+1, bottom i, with the last side
        // wrapping back to index 0 to close the ring.
        for (int i = 0; i < cornersTop.Count; i++)
        {
            cornerTemp.Add(cornersTop[i].transform);
            if (i < cornersTop.Count - 1)
                cornerTemp.Add(cornersTop[i + 1].transform);
            else
                cornerTemp.Add(cornersTop[0].transform);

            if (i < cornersTop.Count - 1)
                cornerTemp.Add(cornersBot[i + 1].transform);
            else
                cornerTemp.Add(cornersBot[0].transform);
            cornerTemp.Add(cornersBot[i].transform);



            GameObject newMesh = new GameObject("SideMesh");
            newMesh.AddComponent<DynamicMesh>().StartUpNew(cornerTemp, curentlyBuilding.transform, materials);
            meshes.Add(newMesh);

            cornerTemp.Clear();
        }
    }

    /// <summary>
    /// Creates a cap mesh and clears the shared list, so the caller can refill it for the next
    /// mesh.
    /// </summary>
    private void TranslateMesh(List<Transform> cornerTemp)
    {
        GameObject newMesh = new GameObject("TopMesh");

        newMesh.AddComponent<DynamicMesh>().StartUp(cornerTemp, curentlyBuilding.transform, materials);
        meshes.Add(newMesh);

        cornerTemp.Clear();
    }

    private void Update()
    {
        if (Application.isPlaying)
            return;

        // Uses one more vertex than there are points and repeats the first point at the end, so
        // the drawn outline closes.
        line.SetVertexCount(points.Count + 1);
        for (int i = 0; i < points.Count; i++)
        {
            line.SetPosition(i, points[i].position);
        }
        line.SetPosition(points.Count, points[0].position);
    }
}
