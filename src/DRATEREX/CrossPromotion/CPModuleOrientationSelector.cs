/*
 * Picks between the landscape and portrait roots using CPModuleSettings.IsLandscapeModeOn. It
 * activates the chosen root and, when a CPModule is on the same object, gives that module the
 * root's Canvas. The other root is never deactivated here.
 */
using UnityEngine;

namespace DRATEREX.CrossPromotion {

    public class CPModuleOrientationSelector : MonoBehaviour, IInitializable {
        [SerializeField]
        private GameObject landscape;

        [SerializeField]
        private GameObject portrait;

        public void Initialize() {

            // The chosen root must have a Canvas component. If it does not, GetComponent returns
            // null and the module's canvas is set to null.
            if (CPModuleSettings.IsLandscapeModeOn) {
                landscape.gameObject.SetActive(true);
                if (GetComponent<CPModule>() != null) {
                    GetComponent<CPModule>().canvas = landscape.GetComponent<Canvas>();
                }

            } else {
                portrait.gameObject.SetActive(true);
                if (GetComponent<CPModule>() != null) {
                    GetComponent<CPModule>().canvas = portrait.GetComponent<Canvas>();
                }
            }

        }

        
    }
}
