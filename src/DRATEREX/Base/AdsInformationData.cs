/*
 * Serializable ads settings with no fields of their own, reporting only the DPAds key.
 */
using System;

namespace DRATEREX.Base
{
    [Serializable]
    public class AdsInformationData : ModuleInformationData
    {
        public override string ModuleKey
        {
            get { return DPBaseModuleKeys.DPAds; }
        }
    }
}
