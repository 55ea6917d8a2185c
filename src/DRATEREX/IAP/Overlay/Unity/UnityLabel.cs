/*
 * Shows LabelData on the Text component of the same GameObject, writing its text and converted
 * colour on each assignment. Initialize fetches that Text, so it must come before any assignment,
 * and it asks a LanguageSnippet, if present, to translate the text the label currently shows.
 */
using DRATEREX.IAP.Overlay.Data;
using DRATEREX.IAP.Overlay.UI;
using UnityEngine;
using UnityEngine.UI;

namespace DRATEREX.IAP.Overlay.Unity
{
    public class UnityLabel : MonoBehaviour, IUILabel
    {
        private Text _text;

        private LabelData _labelData = new LabelData();

        public LabelData LabelData
        {
            get { return _labelData; }
            set
            {
                _labelData = value;
                _text.text = _labelData.Text;
                _text.color = ColorConvertor.Convert(_labelData.TextColor);
            }
        }

        public void Initialize()
        {
            _text = GetComponent<Text>();
            var languageSnippet = GetComponent<LanguageSnippet>();
            if (languageSnippet != null)
                languageSnippet.LocalizeText();
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
