/*
 * Shows a promo sticker from StickerData. The setter shows or hides the GameObject by IsEnable,
 * then always applies the label and background colour, so a hidden sticker is already filled in
 * when shown. Initialize must run first to find the child UnityLabel and the background Image.
 */
using DRATEREX.IAP.Overlay.Data;
using DRATEREX.IAP.Overlay.UI;
using UnityEngine;
using UnityEngine.UI;

namespace DRATEREX.IAP.Overlay.Unity
{
    public class UnitySticker : MonoBehaviour, IUISticker
    {
        private StickerData _stickerData;

        private UnityLabel _stickerLabel;

        private Image _background;

        public StickerData StickerData
        {
            get { return _stickerData; }
            set
            {
                _stickerData = value;

                if (value.IsEnable)
                    Show();
                else
                    Hide();

                SetLabel(value.LabelData);
                SetBackgroundColor(value.BackgroudColor);
            }
        }

        public void Initialize()
        {
            _stickerLabel = GetComponentInChildren<UnityLabel>();
            _stickerLabel.Initialize();
            // GetComponentInChildren checks this GameObject before its children, so an Image here
            // wins over one on the label.
            _background = GetComponentInChildren<Image>();
        }

        private void SetLabel(LabelData labelData)
        {
            _stickerLabel.LabelData = labelData;
        }

        private void SetBackgroundColor(Data.Color color)
        {
            _background.color = ColorConvertor.Convert(color);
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
