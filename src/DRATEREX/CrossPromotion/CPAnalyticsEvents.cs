/*
 * Holds the string names of the analytics events the overlay modules log, grouped by page; the
 * constants are compiled into every caller, so changing a value needs the callers rebuilt.
 */
namespace DRATEREX.CrossPromotion
{

    /// <summary>
    /// Class with all the strings of the events.
    /// </summary>
    public class CPAnalyticsEvents
    {
        //News events
        public const string CPNewsPageEnter = "NewsPage_Enter"; //When enter in the News page.
        public const string CPNewsPageVideoTap = "NewsPage_VideoTap"; //When you tap in the video.
        public const string CPNewsPagePopupClosed = "NewsPopup_Closed"; //When you close the popup.

        //Promo events
        public const string CPPromoPageEnter = "CrossPromo_Enter"; //When enter in the promo page.
        public const string CPPromoPageFeatureBuyTap = "CrossPromo_FeatureBuyTap"; //When you tap in the featured game buy.
        public const string CPPromoPageNormalBuyTap = "CrossPromo_NormalBuyTap"; //When you tap in the any game buy which isn't feature.
        public const string CPPromoPageFeatureVideoTap = "CrossPromo_FeatureVideoTap"; //When you tap in the featured game video.
        public const string CPPromoPageNormalVideoTap = "CrossPromo_NormalVideoTap"; //When you tap in the any game video which isn't feature.
        public const string CPPromoPageNewsletterTap = "CrossPromo_NewsletterTap"; //When you tap in the newsletter button.

        //AboutUs events.
        public const string CPAboutUsPageTap = "Parents_Tap"; //When you tap in the about us button.
        /// <summary>
        /// Logged on every call to the about-us OnOpenModule, even when the base call returned
        /// early because the module was already open.
        /// </summary>
        public const string CPAboutUsPageEnter = "Parents_Enter"; //When you enter in the about us page.
        public const string CPAboutUsPagePrivacyPolicyTap = "Parents_PrivacyPolicyTap"; //When you tap in the privacy policy button.
        public const string CPAboutUsPageSupportTap = "Parents_SupportTap"; //When you tap in the support button.
        public const string CPAboutUsPageGameInfoTap = "Parents_GameInfoTap"; //When you tap in the game info button.
        /// <summary>
        /// The sent value says ExpandText although the constant is named LearnMore.
        /// </summary>
        public const string CPAboutUsPageLearnMoreTap = "Parents_ExpandTextTap"; //When you tap in the lean more text.
        public const string CPAboutUsPageRateUsTap = "Parents_RateUsTap"; //When you tap in the rate us button.
        public const string CPAboutUsPageNewsletterTap = "Parents_NewsletterTap"; //When you tap in the newsletter button.

        //Settings events
        public const string CPSettingsPageEnter = "Settings_Enter"; //When you enter in the settings page.
        public const string CPSettingsPagePromoSwitch = "Settings_PromoTap"; //When you tap in the promo switch in the settings page.
        public const string CPSettingsPageResetData = "Settings_ResetData"; //When you tap in the reset data button in the settings page.
    }
}
