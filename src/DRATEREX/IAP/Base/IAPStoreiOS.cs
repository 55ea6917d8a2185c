/*
 * Adds restoring purchases for Apple stores; once Apple's restore callback fires, the products
 * that hold a validated receipt are reported as restored.
 */
using UnityEngine.Purchasing;

namespace DRATEREX.IAP.Base
{
    public class IAPStoreiOS : IAPStoreUnity
    {
        public override void RestorePurchases()
        {
            var apple = Extensions.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) =>
                OnRestoringUpdating(result)
                );
        }

        private void OnRestoringUpdating(bool complete)
        {
            SendOnRestoringSucceeded(GetBoughtProducts());
        }
    }
}
