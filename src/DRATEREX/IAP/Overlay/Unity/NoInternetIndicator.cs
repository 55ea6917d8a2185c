/*
 * On Awake, translates the text of the first LanguageSnippet on this object or its children.
 */
using UnityEngine;

namespace DRATEREX.IAP.Overlay.Unity
{
    public class NoInternetIndicator : MonoBehaviour
    {
        private void Awake()
        {
            GetComponentInChildren<LanguageSnippet>().LocalizeText();
        }
    }
}
