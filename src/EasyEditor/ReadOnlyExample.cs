/*
 * Fills a read-only inspector list with the Weapon components found under this object at start,
 * then moves each of them to the world origin; Weapon is an empty marker type.
 */
namespace EasyEditor
{
    using UnityEngine;

    /// <summary>
    /// The ReadOnlyExample demonstrates when to use [ReadOnly] attribute.
    /// </summary>
    public class ReadOnlyExample : MonoBehaviour
    {
        [Message("The weapon list is initialized at start with weapon under this game object.")]
        [SerializeField, ReadOnly]
        private Weapon[] weaponList;

        private void Start()
        {
            // GetComponentsInChildren also checks this object itself and, by default, skips
            // inactive children.
            weaponList = GetComponentsInChildren<Weapon>();

            // All child weapon should have the position: (0, 0, 0)
            foreach(Weapon weapon in weaponList)
            {
                // position is world space, so every weapon lands on the scene origin wherever its
                // parent sits.
                weapon.transform.position = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// Weapon is nothing but a demo class.
    /// </summary>
    public class Weapon : MonoBehaviour
    {
    }
}
