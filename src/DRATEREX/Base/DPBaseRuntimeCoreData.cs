/*
 * Serializable container for the runtime core data sections, each created up front so that a new
 * object never holds a null section. GetModuleInformationData returns a new list of the four
 * module sections (ads, cross-promotion, IAP and interstitial) in that order. Build and analytics
 * data are not included.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DRATEREX.Base
{
    [Serializable]
    public class DPBaseRuntimeCoreData
    {
        public BuildInformationData      buildInformationData      = new BuildInformationData();
        public AdsInformationData        adsInformationData        = new AdsInformationData();
        public CrossPromotionInformationData crossPromotionInformationData = new CrossPromotionInformationData();
        public IAPInformationData        iapInformationData        = new IAPInformationData();
        public AnalyticsInformationData  analyticsInformationData  = new AnalyticsInformationData();
        public InterstitialInformationData interstitialInformationData = new InterstitialInformationData();

        public List<ModuleInformationData> GetModuleInformationData()
        {
            List<ModuleInformationData> list = new List<ModuleInformationData>();
            list.Add(adsInformationData);
            list.Add(crossPromotionInformationData);
            list.Add(iapInformationData);
            list.Add(interstitialInformationData);
            return list;
        }
    }
}
