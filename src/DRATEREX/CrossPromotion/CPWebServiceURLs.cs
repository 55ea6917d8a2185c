/*
 * Fixed web addresses for the newsletter, privacy policy and support pages, kept as compile-time
 * constants.
 */
namespace DRATEREX.CrossPromotion
{
    public class CPWebServiceURLs
    {
        public const string NewsletterURL = "https://newsletter.example/subscribe";
        public const string PrivacyPolicyURL = "https://company.example/privacy/";
        public const string SupportURL = "https://support.example/hc/en-us";
    }
}
