/*
 * Configures Unity IAP for Google Play by building the purchasing module for that store and giving
 * it the public key from build data, before the shared product registration and initialization in
 * the base class.
 */
using System.Collections.Generic;
using DRATEREX.Deploy.Runtime;
using UnityEngine.Purchasing;

namespace DRATEREX.IAP.Base
{
    public class IAPStoreGooglePlay : IAPStoreUnity
    {
        public override void Setup(List<BaseItemData> itemsSold)
        {
            StandardPurchasingModule module = StandardPurchasingModule.Instance(AndroidStore.GooglePlay);
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);

            //Set your public key in the preferences so the LVL (license verification library)
            //plugin can verify.
            var key = GetPublicLVLKey();
            // The key must be set on the builder before SetupBuilder, because that call passes the
            // builder to UnityPurchasing.Initialize.
            builder.Configure<IGooglePlayConfiguration>().SetPublicKey(key);

            SetupBuilder(builder, itemsSold);
        }

        private static string GetPublicLVLKey()
        {
            var data = BuildChecker.GetData();

            return data.GoogleLVLKey;
        }
    }
}
