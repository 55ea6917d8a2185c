/*
 * Keeps one static list of gravitation areas shared by every instance, so a single call can take a
 * gum's rigidbody out of each registered area.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChewinggumGravityManager : MonoBehaviour {

    /// <summary>
    /// Static, so the list outlives any one instance and any scene load.
    /// </summary>
    private static List<ChewinggumGravitationArea> gravityAreas = new List<ChewinggumGravitationArea>();
    
    public static void AddGravityArea(ChewinggumGravitationArea newArea)
    {
        gravityAreas.Add(newArea);
    }

    public static void RemoveGravityAreas(ChewinggumGravitationArea area)
    {
        gravityAreas.Remove(area);
    }

    public static void RemoveFromGravityAreas(Chewinggum gum)
    {
        foreach(ChewinggumGravitationArea area in gravityAreas)
        {
            area.RemoveGumFromTheArea(gum.MyRigidbody);
        }
    }
}
