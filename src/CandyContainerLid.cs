using UnityEngine;

/// <summary>
/// Screen system/Feeding/FieldCandyFactory/Candy/CandyContainerLid/CandyContainerLid.prefab
/// </summary>
public class CandyContainerLid : MonoBehaviour {
}
