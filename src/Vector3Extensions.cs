/*
 * These methods return a new Vector3 with the chosen components replaced. Vector3 is a struct, so
 * the vector they are called on stays unchanged.
 */
using UnityEngine;

/// <summary>
/// Copies of a Vector3 with some of its components replaced.
/// </summary>
public static class Vector3Extensions
{
    public static Vector3 CopyChangeX(this Vector3 vector, float x)
    {
        return new Vector3(x, vector.y, vector.z);
    }

    public static Vector3 CopyChangeY(this Vector3 vector, float y)
    {
        return new Vector3(vector.x, y, vector.z);
    }

    public static Vector3 CopyChangeZ(this Vector3 vector, float z)
    {
        return new Vector3(vector.x, vector.y, z);
    }

    /// <summary>
    /// For example, (1, 2, 3).CopyChangeXZ(5, 6) gives (5, 2, 6); only y is kept.
    /// </summary>
    public static Vector3 CopyChangeXZ(this Vector3 vector, float x, float z)
    {
        return new Vector3(x, vector.y, z);
    }
}
