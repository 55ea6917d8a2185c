/*
 * Translates its label in Awake through the first LanguageSnippet on this object or its children.
 */
using UnityEngine;

namespace DRATEREX.IAP.Overlay.Unity
{
    public class RestoreButton : UnityButton
    {
        private void Awake()
        {
            GetComponentInChildren<LanguageSnippet>().LocalizeText();
        }
    }
}
