/*
 * Runs the promo module, which shows games through cpPromoUniWebView. canBeShow follows the game
 * settings on Initialize and on every settings change, and CheckIfModuleCanBeShow can also set it
 * when the backend lists promotionModule. Opening and closing depend on DPBase.IsOnScreen, and
 * Escape closes.
 */
using UnityEngine;
using DRATEREX.CrossPromotion.Data;
using DRATEREX.Base;
using DRATEREX.Base.GameSettings;
using DRATEREX.Base.GameSettings.Core;

namespace DRATEREX.CrossPromotion
{

    /// <summary>
    /// Manager in charge of the CP module that show the pages of the webview about the cross promotion games.
    /// </summary>
    public class CPPromoManager : CPModule
    {

        [SerializeField]
        private CPPromoUniWebView cpPromoUniWebView;
        private CPPromoDataManager cpPromoDataManager;

        /// <summary>
        /// Subscribes to a static settings event; canvas must be assigned before this because the
        /// data manager is read from it.
        /// </summary>
        public override void Initialize()
        {
            DPGameSettingsController.OnSettingsDataChangedWithType += OnSettingsDataChanged;
            CheckGameSettingsCrossPromotionStatus();

            InitializeModuleOrientation();
            RegisterCameraToCanvas();

            cpPromoDataManager = canvas.GetComponent<CPPromoDataManager>();
        }

        private void OnSettingsDataChanged(DPGameSettingsModuleType gameSettingsModuleType)
        {
            CheckGameSettingsCrossPromotionStatus();
        }

        private void OnDestroy()
        {
            DPGameSettingsController.OnSettingsDataChangedWithType -= OnSettingsDataChanged;
        }

        private void CheckGameSettingsCrossPromotionStatus()
        {
            if (DPGameSettingsController.ShouldShowCrossPromotion())
            {
                canBeShow = true;
            }
            else
            {
                canBeShow = false;
            }
        }
        
        public override void InitializeBackendDataToUI()
        {
            // Both are set up in Initialize; CPManager calls this for the promo module even when
            // canBeShow is false.
            cpPromoUniWebView.Initialize();
            cpPromoDataManager.FillUIWithBackendData();
        }

        /// <summary>
        /// Check if the Backend data had the promoModule string and if the button that controls the state of the module is activated in the settings module.
        /// </summary>
        public override void CheckIfModuleCanBeShow()
        {
            // Only ever sets canBeShow to true; a false value comes from the game-settings check.
            if (CPDataManager.Data != null)
            {
                foreach (string s in CPDataManager.Data.crosspromotionModules)
                {
                    if (s == CPModulesBackEndNames.PromotionModule && CPSettingsManager.ShouldShowCrossPromotion())
                    {
                        canBeShow = true;
                    }
                }
            }
        }

        public override void OnOpenModule()
        {
            // Opens only when no overlay is already on screen, then marks the module on screen and
            // hands the click to the web view.
            if (!DPBase.IsOnScreen)
            {
                base.OnOpenModule();
                CPLoader.SetIsModuleOnScreen = true;
                cpPromoUniWebView.OnButtonClicked();
                DPAnalytics.LogEventFlurry(CPAnalyticsEvents.CPPromoPageEnter);
            }

        }

        public override void OnCloseModule()
        {
            // Closes only while DPBase.IsOnScreen is true; Update calls this on every Escape
            // press.
            if (DPBase.IsOnScreen)
            {
                base.OnCloseModule();
            }
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnCloseModule();
            }
        }
    }
}
