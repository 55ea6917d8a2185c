/*
 * Serializable interstitial settings with no fields of their own, only reporting the
 * DPInterstitial key.
 */
using System;

namespace DRATEREX.Base
{
    [Serializable]
    public class InterstitialInformationData : ModuleInformationData
    {
        public override string ModuleKey
        {
            get { return DPBaseModuleKeys.DPInterstitial; }
        }
    }
}
