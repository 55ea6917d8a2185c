/*
 * Destroys any candy whose collider enters this trigger. Before destroying it, it raises
 * OnCandyDestroy with that candy so listeners can react while the object still exists.
 */
using UnityEngine;

/// <summary>
/// Screen system/Feeding/FieldCandyFactory/DestroyPlane/DestroyPlane.prefab
/// </summary>
public class CandyDestroyPlane : MonoBehaviour {

    public delegate void CandyDestroyHandler(Candy candy);
    public event CandyDestroyHandler OnCandyDestroy;

    private void OnTriggerEnter(Collider c) {
        Candy candy = c.gameObject.GetComponent<Candy>();
        if (candy != null) {
            if (OnCandyDestroy != null) {
                OnCandyDestroy(candy);
            }
            Destroy(candy.gameObject);
        }
    }
}
