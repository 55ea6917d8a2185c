/*
 * Splits the fetched JSON into cross-promotion, IAP and interstitial sections by key using
 * DPModulesDataPerser, and publishes each section found on its own aggregator event.
 */
using UnityEngine;
using DRATEREX.Base.EventAggregator;
using DRATEREX.Base.Core;

namespace DRATEREX.Base.ModulesDataServicers
{
	public class DPModulesDataServices
	{
	    private object crosspromotionData;
        private object iapData;
	    private object interstitialData;

		public void GetModulesDataAndSendToModule(string jsonBackEndData)
		{
			crosspromotionData = DPModulesDataPerser.GetModuleData(jsonBackEndData, "crosspromotionData");
			iapData            = DPModulesDataPerser.GetModuleData(jsonBackEndData, "iapData");
		    interstitialData   = DPModulesDataPerser.GetModuleData(jsonBackEndData, "interstitialData");

		    // Sections that come back null are not published, so those modules get no data event.
		    if (crosspromotionData != null)
			{
				DPBaseEventAggregator.GetEvent<OnCPReceiveDataEvent>().Publish(crosspromotionData);
			}

			if (iapData != null)
			{
				DPBaseEventAggregator.GetEvent<OnIAPReceiveDataEvent>().Publish(iapData);
			}

			if (interstitialData != null)
			{
			    DPBaseEventAggregator.GetEvent<OnInterstitialReceiveDataEvent>().Publish(interstitialData);
			}
		}
	}
}
