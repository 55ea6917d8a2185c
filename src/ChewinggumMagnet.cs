/*
 * Static tuning values read by ChewinggumFinishMagnet's time-based attraction.
 */
using UnityEngine;

public class ChewinggumMagnet
{
    public static float timeToStartAttracting = 20f;
    public static float timeToFullyAttract = 60f;
    public static float fullAttractingForce = 9.81f;
}
