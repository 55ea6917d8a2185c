/*
 * Translates the Text on this GameObject, using its current text as the English key. The result is
 * written back once the translator's promise resolves, which may be later than the call.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DRATEREX.IAP.Overlay.Unity
{
    public class LanguageSnippet : MonoBehaviour
    {
        public void LocalizeText()
        {
            var text = GetComponent<Text>();
            ObjectBuilder.Instance.GetLanguageTranslator().GetLocalizedText(text.text).Then(localizedText =>
            {
                text.text = localizedText;

                return localizedText;
            });
        }
    }
}
