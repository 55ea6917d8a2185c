using UnityEngine;
using DRATEREX.Base;
using DRATEREX.Base.GameSettings;
using DRATEREX.Base.GameSettings.Core;
using DRATEREX.Base.Language;
using UnityEngine.UI;
using UnityEngine.Events;

namespace DRATEREX.CrossPromotion.Settings.UI
{
    /// <summary>
    ///     This class is responsible for a single UI module
    ///     It is repsonsible for initializing, updating the values and sends the events
    ///     to the listeners accordingly
    /// </summary>
    public class CPSettingsUIModule : MonoBehaviour
    {
        public UnityAction<DPGameSettingsModuleType, bool> OnSettingStateChanged;

        [SerializeField] private DPGameSettingsModuleType moduleType;

        [SerializeField] private RectTransform moduleButton;

        [SerializeField] private Image onModuleImage;
        [SerializeField] private Image offModuleImage;

        [SerializeField] private Sprite onModuleSpriteActive;
        [SerializeField] private Sprite onModuleSpriteInactive;

        [SerializeField] private Sprite offModuleSpriteActive;
        [SerializeField] private Sprite offModuleSpriteInactive;

        [SerializeField] private Text moduleButtonText;
        [SerializeField] private Text moduleTitleText;
        private float moduleButtonDefaultXPos;

        private bool currentButtonState = false;
        
        private string localizedOnText;
        private string localizedOffText;
        private string localizedYesText;
        private string localizedNoText;

        public DPGameSettingsModuleType ModuleType
        {
            get
            {
                return moduleType;
            }
        }

        #region Init and Logic

        /// <summary>
        ///     Initialize the UI module with the context data
        /// </summary>
        /// <param name="buttonState"> the state of the button which should be shown first </param>
        public void Initialize(bool buttonState)
        {
            currentButtonState = buttonState;
            moduleButtonDefaultXPos = Mathf.Abs(moduleButton.anchoredPosition.x);

            GetLocalizationForButtons();
            UpdateBtnBasedOnState();
        }
       
        /// <summary>
        ///     Get the localized text for each module and uses them accordingly
        /// </summary>
        private void GetLocalizationForButtons()
        {
            localizedOnText = DPBaseLanguageManager.Instance.GetModuleLocalizedText(DPBaseModuleKeys.DPCrosspromotion, "On", false);
            localizedOffText = DPBaseLanguageManager.Instance.GetModuleLocalizedText(DPBaseModuleKeys.DPCrosspromotion, "Off", false);
            localizedYesText = DPBaseLanguageManager.Instance.GetModuleLocalizedText(DPBaseModuleKeys.DPCrosspromotion, "Yes", false);
            localizedNoText = DPBaseLanguageManager.Instance.GetModuleLocalizedText(DPBaseModuleKeys.DPCrosspromotion, "No", false);
        }

       
        /// <summary>
        ///     This method is triggered when the button is pressed
        /// </summary>
        public void OnButtonPressed()
        {
            if (moduleType != DPGameSettingsModuleType.RESETGAME && moduleType != DPGameSettingsModuleType.RESETIAP)
            {
                if (Input.touchCount > 1)
                    return;

                currentButtonState = !currentButtonState;

                if(OnSettingStateChanged != null)
                {
                    OnSettingStateChanged(moduleType, currentButtonState);
                }

                UpdateBtnBasedOnState();
            }
        }

        /// <summary>
        ///     This method updates the current button state if it is based on false or true
        ///     Updates the text of the active/inactive button based on the current state
        /// </summary>
        private void UpdateBtnBasedOnState()
        {
            if (moduleType == DPGameSettingsModuleType.CUSTOM)
            {
                moduleTitleText.text = DPGameSettings.Instance.customToggleTitle;
            }

            if (moduleType != DPGameSettingsModuleType.RESETIAP && moduleType != DPGameSettingsModuleType.RESETGAME)
            {
                Vector2 moduleButtonAnchor = moduleButton.anchoredPosition;
                moduleButtonAnchor.x = !currentButtonState ? moduleButtonDefaultXPos * -1 : moduleButtonDefaultXPos;
                moduleButton.anchoredPosition = moduleButtonAnchor;
            }

            if (moduleType == DPGameSettingsModuleType.ADS || moduleType == DPGameSettingsModuleType.CUSTOM)
                moduleButtonText.text = !currentButtonState ? localizedNoText : localizedYesText;
            else
                moduleButtonText.text = !currentButtonState ? localizedOffText : localizedOnText;
        
            if(currentButtonState)
            {
                onModuleImage.sprite = onModuleSpriteActive;
                offModuleImage.sprite = offModuleSpriteInactive;
            }
            else
            {
                onModuleImage.sprite = onModuleSpriteInactive;
                offModuleImage.sprite = offModuleSpriteActive;
            }

        }
        #endregion

    }

    public class CPSettingsUIPanelsName
    {
        public const string SFXUIPanel = "sfx";
        public const string MusicUIPanel = "music";
        public const string ShowCrossPromotionUIPanel = "ads";
        public const string ResetGamePromotionUIPanel = "resetgame";
    }
}
