/*
 * Uses Unity IAP's standard purchasing module aimed at the Amazon app store, then hands the
 * builder to the shared product registration and initialization in the base class.
 */
using System.Collections.Generic;
using UnityEngine.Purchasing;

namespace DRATEREX.IAP.Base
{
    public class IAPStoreAmazon : IAPStoreUnity
    {
        public override void Setup(List<BaseItemData> itemsSold)
        {
            StandardPurchasingModule module = StandardPurchasingModule.Instance(AndroidStore.AmazonAppStore);
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);
            SetupBuilder(builder, itemsSold);
        }
    }
}
