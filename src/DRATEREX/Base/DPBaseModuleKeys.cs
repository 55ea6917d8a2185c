/*
 * String constants naming each module; the module settings records return them from ModuleKey, so
 * editing a value changes what those records report.
 */
namespace DRATEREX.Base
{
    public class DPBaseModuleKeys
    {
        public const string DPBase = "DPBase";
        public const string DPAds = "DPAds";
        public const string DPAnalytics = "DPAnalytics";
        public const string DPCrosspromotion = "DPCrosspromotion";
        public const string DPIAP = "DPIAP";
        public const string DPInterstitial = "DPInterstitial";
    }
}
