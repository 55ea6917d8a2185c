/*
 * Binds ButtonData to a Unity button: the setter paints the foreground, derives a darker shadow
 * and passes the label data to the child UnityLabel, if any, and Button_Click forwards a press to the
 * Click action. Initialize must run first, since it looks up the Button and the child label that
 * the setter, Enable and Disable use.
 */
using DRATEREX.IAP.Overlay.Data;
using DRATEREX.IAP.Overlay.UI;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace DRATEREX.IAP.Overlay.Unity
{
    public class UnityButton : MonoBehaviour, IUIButton
    {
        [SerializeField]
        private Image _buttonForground;

        [SerializeField]
        private Image _buttonShadow;

        private UnityLabel _buttonText;

        private ButtonData _buttonData;

        private Button _button;

        public System.Action Click { get; set; }

        public ButtonData ButtonData
        {
            get { return _buttonData; }
            set
            {
                _buttonData = value;

                _buttonForground.color = ColorConvertor.Convert(value.BackgroundColor);
                // The shadow is optional; when present it gets half of each foreground channel at
                // full opacity, so a foreground of (0.8, 0.4, 0.2) gives a shadow of (0.4, 0.2,
                // 0.1, 1).
                if (_buttonShadow != null)
                    _buttonShadow.color = new UnityEngine.Color(_buttonForground.color.r * 0.5f, _buttonForground.color.g * 0.5f,
                        _buttonForground.color.b * 0.5f, 1);

                if (_buttonText != null)
                    _buttonText.LabelData = value.LabelData;
            }
        }

        public virtual void Initialize()
        {
            _button = GetComponent<Button>();
            _buttonText = GetComponentInChildren<UnityLabel>();
            if (_buttonText != null)
                _buttonText.Initialize();
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        [UsedImplicitly]
        public void Button_Click()
        {
            Click();
        }

        protected void Enable()
        {
            _button.interactable = true;
        }

        protected void Disable()
        {
            _button.interactable = false;
        }
    }
}
