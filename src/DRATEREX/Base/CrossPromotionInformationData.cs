/*
 * Serializable cross-promotion settings that report the DPCrosspromotion key and add an integer
 * overlay mode.
 */
using System;

namespace DRATEREX.Base
{
    [Serializable]
    public class CrossPromotionInformationData : ModuleInformationData
    {
        public override string ModuleKey
        {
            get { return DPBaseModuleKeys.DPCrosspromotion;}
        }

        public int OverlayMode;
    }
}
