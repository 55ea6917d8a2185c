/*
 * Text snippet under the DPCrosspromotion key that runs the base localization start only in some
 * cases.
 */
using DRATEREX.Base;
using DRATEREX.Base.Language;

namespace DRATEREX.CrossPromotion
{
    public class DPBaseLanguageTextSnippetCrossPromotion : DPBaseLanguageTextSnippet
    {
        public bool alwaysLocalized;

        protected override void Start()
        {
            // The base start runs when alwaysLocalized is set, when no backend JSON is cached, or
            // when the cached data is local; otherwise it is skipped.
            if ((CPBackendData.CpJsonData == null && !alwaysLocalized) || (CPBackendData.IsLocalBackendData && !alwaysLocalized))
            {
                base.Start();
            }
            else if (alwaysLocalized)
            {
                base.Start();

            }
        }

        protected override string GetModuleKey()
        {
            return DPBaseModuleKeys.DPCrosspromotion;
        }
    }
}
