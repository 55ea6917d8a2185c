/*
 * Describes one segment of the mouse's route as a chain of Transforms, with follow-up branch
 * segments and escape segments that are picked at random. GetPath reads the world positions at
 * call time, so moved points take effect on the next walk. The segment is drawn in red in the
 * editor.
 */
using DG.Tweening;
using UnityEngine;

public class MousePath : MonoBehaviour
{
    [SerializeField] private Transform[] points;
    [SerializeField] private MousePath[] Branches;
    [SerializeField] private MousePath[] EscapePath;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        // Starts at 1 so that each line joins neighbouring points; with fewer than two points,
        // nothing is drawn.
        for (int i = 1; i < points.Length; i++)
        {
            Gizmos.DrawLine(points[i-1].position, points[i].position);
        }
    }

    public Vector3[] GetPath()
    {
        Vector3[] path = new Vector3[points.Length];
        for (int i = 0; i < points.Length; i++)
        {
            path[i] = points[i].position;
        }
        return path;
    }

    public MousePath GetRandomBranches()
    {
        if (Branches.Length > 0)
        {
            // The integer Random.Range excludes its maximum, so any index from 0 to Length-1 can
            // be chosen; an empty list returns null, which ends the route.
            return Branches[Random.Range(0, Branches.Length)];
        }
        return null;
    }

    public MousePath GetRandomEscapePath()
    {
        if (EscapePath.Length > 0)
        {
            return EscapePath[Random.Range(0, EscapePath.Length)];
        }
        return null;
    }
}
