/*
 * Runs the about-us module: a button starts a parental check and, when it passes, opens the
 * about-us panels, while Escape closes them. Link buttons open websites whose addresses start as
 * defaults set in Initialize and are replaced by backend data once the panels are closed. In
 * pandaNetwork overlay mode no data manager is used, no links are set and opening goes to the
 * settings screen instead of the panels. Each tap that opens a page also logs an analytics event.
 */
using UnityEngine;
using System.Collections;
using DRATEREX.CrossPromotion.Data;
using DRATEREX.CrossPromotion.Settings.UI;
using DRATEREX.Base;
using DPParentsLock;

namespace DRATEREX.CrossPromotion
{

    /// <summary>
    /// Manager in charge of the CP module that show the content of the about us.
    /// </summary>
    public class CPAboutUsManager : CPModule
    {

        /// <summary>
        /// Both panels are always switched on and off together.
        /// </summary>
        [SerializeField]
        private GameObject aboutUsPanel;
        [SerializeField]
        private GameObject aboutUsPanel_P;

        private CPAboutUsDataManager cpAboutUsDataManager;

        /// <summary>
        /// Close is 1 and Open is 2, so the field's default of 0 matches neither until Initialize
        /// sets Close.
        /// </summary>
        public enum CPAboutUsState
        {
            Close = 1,
            Open = 2
        }

        private string learnMoreAboutPandaURL = "https://studio.example/";

        /// <summary>
        /// Null until Initialize sets them in the normal overlay mode; rateUsUrl gets a value only
        /// from backend data.
        /// </summary>
        private string privacyPolicyURL;
        private string supportURL;
        private string newsletterURL;
        private string rateUsUrl;

        [SerializeField]
        private CPAboutUsState cpAboutUsState;

        /// <summary>
        /// canBeShow is forced to true, so CPManager never filters this module out. canvas must
        /// already be assigned because RegisterCameraToCanvas and the data-manager lookup both use
        /// it.
        /// </summary>
        public override void Initialize()
        {
            canBeShow = true;
            cpAboutUsState = CPAboutUsState.Close;

            InitializeModuleOrientation();
            RegisterCameraToCanvas();

            if (DPBase.Instance.RuntimeCoreData.crossPromotionInformationData.OverlayMode != OverlayMode.pandaNetwork)
            {
                //Dynamic initialize to avoid lag.
                cpAboutUsDataManager = canvas.GetComponent<CPAboutUsDataManager>();
                cpAboutUsDataManager.UpdateCommitID();

                privacyPolicyURL = "https://studio.example/privacy/";
                supportURL = "https://support.studio.example/hc/en-us";
                newsletterURL = "https://newsletter.studio.example/";
            }
        }

        /// <summary>
        /// Call to open the Webiste of the privacy policy.
        /// </summary>
        public void OpenWebsitePrivacyPolicy()
        {
            if (CPHelper.SingleInputCheck() && !string.IsNullOrEmpty(privacyPolicyURL))
            {
                Application.OpenURL(privacyPolicyURL);
                DPAnalytics.LogEventFlurry(CPAnalyticsEvents.CPAboutUsPagePrivacyPolicyTap);
            }
        }

        /// <summary>
        /// Call to open the Webiste of the support.
        /// </summary>
        public void OpenWebsiteSupport()
        {
            if (CPHelper.SingleInputCheck() && !string.IsNullOrEmpty(supportURL))
            {
                Application.OpenURL(supportURL);
                DPAnalytics.LogEventFlurry(CPAnalyticsEvents.CPAboutUsPageSupportTap);
            }
        }

        /// <summary>
        /// Call to open the Webiste of the newsletter.
        /// </summary>
        public void OpenWebsiteNewsletter()
        {
            if (CPHelper.SingleInputCheck() && !string.IsNullOrEmpty(newsletterURL))
            {
                Application.OpenURL(newsletterURL);
                DPAnalytics.LogEventFlurry(CPAnalyticsEvents.CPAboutUsPageNewsletterTap);
            }
        }

        /// <summary>
        /// Call to open the Webiste of the rate us.
        /// </summary>
        public void OpenWebsiteRateUs()
        {
            if (CPHelper.SingleInputCheck() && !string.IsNullOrEmpty(rateUsUrl))
            {
                Application.OpenURL(rateUsUrl);
                DPAnalytics.LogEventFlurry(CPAnalyticsEvents.CPAboutUsPageRateUsTap);
            }
        }

        /// <summary>
        /// Call to open the webiste of Learn more about us.
        /// </summary>
        public void OpenWebsiteLearnMoreAboutZenleTix()
        {
            if (CPHelper.SingleInputCheck() && learnMoreAboutPandaURL != null)
            {
                Application.OpenURL(learnMoreAboutPandaURL);
                DPAnalytics.LogEventFlurry(CPAnalyticsEvents.CPAboutUsPageLearnMoreTap);
            }
        }

        /// <summary>
        /// Put this method in the OnClick of the about us button, this control when and open or close the UI of the about us.
        /// </summary>
        public void AboutUsButtonLogic()
        {
            // When open, closes the module. Otherwise, if no other overlay is on screen and Escape
            // was not pressed this frame, it marks the module on screen and starts the parental
            // check; the Escape test keeps the back-key path in Update from ever opening the
            // panel.
            if (cpAboutUsState == CPAboutUsState.Open && CPHelper.SingleInputCheck())
            {
                CPLoader.SetIsModuleOnScreen = false;
                ChangeModuleState(CPAboutUsState.Close);
            }
            else if (CPHelper.SingleInputCheck() && !DPBase.IsOnScreen && !Input.GetKeyDown(KeyCode.Escape))
            {
                CPLoader.SetIsModuleOnScreen = true;
                // The flag is set before the check resolves; OnParentsLockFinished clears it again
                // on failure.
                DPParentsLockManager.Show(OnParentsLockFinished, false, false);
                DPAnalytics.LogEventFlurry(CPAnalyticsEvents.CPAboutUsPageTap);
            }
        }

        public void OnSettingsButtonPressed()
        {
            if (CPHelper.SingleInputCheck())
            {
                CPSettingsManager.ShowSettings();
                DPAnalytics.LogEventFlurry(CPAnalyticsEvents.CPSettingsPageEnter);
            }
        }

        /// <summary>
        /// Only a passed check opens the module; a failed one just clears the on-screen flag.
        /// </summary>
        private void OnParentsLockFinished(bool outcome)
        {
            if (outcome)
            {
                ChangeModuleState(CPAboutUsState.Open);
            }
            else
            {
                CPLoader.SetIsModuleOnScreen = false;
            }
        }

        /// <summary>
        /// Call to open the info panel.
        /// </summary>
        public void OpenInfoButtonPanel()
        {
            DPAnalytics.LogEventFlurry(CPAnalyticsEvents.CPAboutUsPageGameInfoTap);
        }

        /// <summary>
        /// Any state other than Close opens the module, so the unnamed value 0 would open it too.
        /// </summary>
        public void ChangeModuleState(CPAboutUsState stateToChange)
        {
            cpAboutUsState = stateToChange;

            if (cpAboutUsState == CPAboutUsState.Close)
            {
                OnCloseModule();
            }
            else
            {
                OnOpenModule();
            }
        }

        public override void InitializeBackendDataToUI()
        {
            StartCoroutine(TryToFillUIWithBackendData());
        }

        /// <summary>
        /// Fill the UI and variables that is taking the links of webistes with the backend data.
        /// </summary>
        /// <returns></returns>
        private IEnumerator TryToFillUIWithBackendData()
        {
            // In normal overlay mode, waits while the panel is open so links and texts change only
            // after it closes, then fills the UI and replaces every link with the backend values.
            // CPDataManager.Data and its aboutUs blocks must be non-null here.
            if (DPBase.Instance.RuntimeCoreData.crossPromotionInformationData.OverlayMode != OverlayMode.pandaNetwork)
            {
                while (cpAboutUsState == CPAboutUsState.Open)
                {
                    yield return null;
                }

                cpAboutUsDataManager.FillUIWithBackendData();

                //Update the used links on the module.
                privacyPolicyURL = CPDataManager.Data.aboutUs.privacyPolicy.url;
                supportURL = CPDataManager.Data.aboutUs.support.url;
                newsletterURL = CPDataManager.Data.aboutUs.newsletterBlock.urlNewsletter;
                learnMoreAboutPandaURL = CPDataManager.Data.aboutUs.learnMoreAboutBlock.learnMoreAboutUsURL;
                rateUsUrl = CPDataManager.Data.aboutUs.rateUsBlock.urlRateUs;
            }
            yield break;
        }

        //Close the module when pressing back on android.
        private void Update()
        {
            // Escape is ignored while CPSettingsUIManager.Visible is true; otherwise it runs the
            // button logic, which from here can only close.
            if (Input.GetKeyDown(KeyCode.Escape) && CPSettingsUIManager.Visible == false)
            {
                AboutUsButtonLogic();
            }
        }

        public override void OnOpenModule()
        {
            // The base call may skip the camera change (already open, or the input check failed),
            // yet the enter event is still logged.
            base.OnOpenModule();

            DPAnalytics.LogEventFlurry(CPAnalyticsEvents.CPAboutUsPageEnter);

            if (DPBase.Instance.RuntimeCoreData.crossPromotionInformationData.OverlayMode != OverlayMode.pandaNetwork)
            {
                aboutUsPanel.SetActive(true);
                aboutUsPanel_P.SetActive(true);
            }
            else
            {
                // In pandaNetwork mode the module opens the settings screen in place of the
                // panels.
                if (CPHelper.SingleInputCheck())
                {
                    CPSettingsManager.ShowSettings();
                    DPAnalytics.LogEventFlurry(CPAnalyticsEvents.CPSettingsPageEnter);
                }
            }
        }

        public override void OnCloseModule()
        {
            base.OnCloseModule();
            // In pandaNetwork mode the on-screen flag is not cleared here.
            if (DPBase.Instance.RuntimeCoreData.crossPromotionInformationData.OverlayMode != OverlayMode.pandaNetwork)
            {
                aboutUsPanel.SetActive(false);
                aboutUsPanel_P.SetActive(false);
                CPLoader.SetIsModuleOnScreen = false;
            }
        }
    }
}
