/*
 * Clones the UnityUIItem prefab under this transform. Passing false keeps the prefab's local
 * position, rotation and scale rather than its world ones.
 */
using DRATEREX.IAP.Overlay.UI;
using UnityEngine;

namespace DRATEREX.IAP.Overlay.Unity
{
    public class UIItemInstantiator : MonoBehaviour, IUIItemInstantiator
    {
        [SerializeField]
        private UnityUIItem _prefab;

        public IUIItem Instantiate()
        {
            var item = Instantiate(_prefab);
            item.transform.SetParent(transform, false);
            return item;
        }
    }
}
