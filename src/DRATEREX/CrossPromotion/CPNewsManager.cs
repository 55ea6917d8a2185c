/*
 * Drives the news cross-promotion module. It decides whether the module may be shown from the
 * backend module list and the game settings, opens its web view, logs analytics, and tracks an
 * open or closed state so the Escape key can close it. Initialize subscribes to settings changes,
 * so each change re-runs the visibility check, and OnDestroy removes that subscription. Initialize
 * must run before InitializeBackendDataToUI, which uses the data manager that Initialize fetches
 * from the canvas.
 */
using UnityEngine;
using DRATEREX.CrossPromotion.Data;
using DRATEREX.Base;
using DRATEREX.Base.Language;
using DRATEREX.Base.GameSettings;
using DRATEREX.Base.GameSettings.Core;

namespace DRATEREX.CrossPromotion
{
    public class CPNewsManager : CPModule
    {
        /// <summary>
        /// Fetched from the canvas in Initialize and null until then.
        /// </summary>
        private CPNewsDataManager cpNewsDataManager;

        [SerializeField] private CPNewsUniWebView cpUniWebNewsView;

        /// <summary>
        /// Starts Closed. Only OpenCPNewsWebView moves it to Open, and only OnCloseModule sets it
        /// back to Closed.
        /// </summary>
        private CPNewsState cpNewsState = CPNewsState.Closed;

        private enum CPNewsState
        {
            Open,
            Closed,
            OpeningOrClosing
        }

        public override void Initialize()
        {
            // Subscribed here and removed in OnDestroy. The handler ignores the module type
            // argument.
            DPGameSettingsController.OnSettingsDataChangedWithType += OnSettingsDataChanged;

            InitializeModuleOrientation();
            RegisterCameraToCanvas();

            cpNewsDataManager = canvas.GetComponent<CPNewsDataManager>();
        }

        private void OnSettingsDataChanged(DPGameSettingsModuleType gameSettingsModuleType)
        {
            CheckGameSettingsCrossPromotionStatus();
        }

        private void OnDestroy()
        {
            DPGameSettingsController.OnSettingsDataChangedWithType -= OnSettingsDataChanged;
        }

        /// <summary>
        /// Only the entry matching the news module name decides the result: it sets canBeShow to
        /// whether cross-promotion should show, then stops the loop. If Data is null or no entry
        /// matches, canBeShow keeps its previous value.
        /// </summary>
        private void CheckGameSettingsCrossPromotionStatus()
        {
            if (CPDataManager.Data != null)
            {
                foreach (string module in CPDataManager.Data.crosspromotionModules)
                {
                    if (module == CPModulesBackEndNames.NewsModule)
                    {
                        if (DPGameSettingsController.ShouldShowCrossPromotion())
                        {
                            canBeShow = true;
                            break;
                        }

                        canBeShow = false;
                        break;
                    }
                }
            }
        }

        private void SetPageState(CPNewsState state)
        {
            cpNewsState = state;
        }

        public void OpenCPNewsWebView()
        {
            // Ignored unless the state is Closed, so a second call while open changes nothing.
            if (cpNewsState == CPNewsState.Closed)
            {
                SetPageState(CPNewsState.Open);
            }
        }

        public void OnClosePopUpMessage()
        {
            DPAnalytics.LogEventFlurry(CPAnalyticsEvents.CPNewsPagePopupClosed);
        }

        public override void InitializeBackendDataToUI()
        {
            cpUniWebNewsView.Initialize();
            cpNewsDataManager.FillUIWithBackendData();
        }

        /// <summary>
        /// Unlike the settings-change check, this can only set canBeShow to true and never clears
        /// it.
        /// </summary>
        public override void CheckIfModuleCanBeShow()
        {
            if (CPDataManager.Data != null)
            {
                foreach (string module in CPDataManager.Data.crosspromotionModules)
                {
                    if (module == CPModulesBackEndNames.NewsModule)
                    {
                        if (CPSettingsManager.ShouldShowCrossPromotion())
                        {
                            canBeShow = true;
                        }
                    }
                }
            }
        }


        public override void OnOpenModule()
        {
            // Nothing happens while DPBase.IsOnScreen is true.
            if (!DPBase.IsOnScreen){
                CPLoader.SetIsModuleOnScreen = true;
                base.OnOpenModule();
                cpUniWebNewsView.OnButtonClicked();
                DPAnalytics.LogEventFlurry(CPAnalyticsEvents.CPNewsPageEnter);
            }
        }

        public override void OnCloseModule()
        {
            cpNewsState = CPNewsState.Closed;
            base.OnCloseModule();
        }
        
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape closes the module only after OpenCPNewsWebView has set the state to Open.
                if (cpNewsState == CPNewsState.Open)
                {
                    OnCloseModule();
                }
            }
        }

    }
}
