/*
 * Holds an inspector-assigned candy fall point transform and has no methods.
 */
using UnityEngine;

/// <summary>
/// Screen system/Feeding/FieldCandyFactory/Candy/CollectCandy/Tube.prefab
/// </summary>
public class TubeInResultScreen : MonoBehaviour {

    [SerializeField]
    private Transform candyFallPoint;

}
