using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;

namespace DRATEREX.IAP.Base
{
    public class IAPStoreUnity : IStore, IStoreListener
    {
        public event Action OnSetupSucceeded;
        public event Action<List<BaseItemData>> OnRestoringSucceeded;
        public event Action<RestoreIAPBaseError> OnRestoringFailed;
        public event Action<InitializeIAPBaseError> OnSetupFailed;
        public event Action<BaseItemData> OnPurchasingSucceeded;
        public event Action<IAPBasePurchaseError> OnPurchasingFailed;

        protected IExtensionProvider Extensions;

        private IStoreController _controller;

        /// <summary>
        /// Set which items this store will sell.
        /// </summary>
        /// <param name="itemsSold">Items this store will sell.</param>
        public virtual void Setup(List<BaseItemData> itemsSold)
        {
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            SetupBuilder(builder, itemsSold);
        }

        protected void SetupBuilder(ConfigurationBuilder builder, List<BaseItemData> itemsSold)
        {
            AddItemsToBuilder(builder, itemsSold);

            UnityPurchasing.Initialize(this, builder);
        }

        private static void AddItemsToBuilder(ConfigurationBuilder builder, List<BaseItemData> itemsSold)
        {
            for (var i = 0; i < itemsSold.Count; i++)
            {
                BaseItemData item = itemsSold[i];
                builder.AddProduct(item.ID, item.TypeOfProduct);
            }
        }

        public List<BaseItemData> GetProducts()
        {
            var products = new List<BaseItemData>();

            foreach (Product unityProduct in _controller.products.all)
            {
                ProductMetadata metaData = unityProduct.metadata;
                ProductDefinition productDefinition = unityProduct.definition;

                var dpProduct = new BaseItemData(metaData.localizedTitle, metaData.localizedPriceString, productDefinition.type, productDefinition.storeSpecificId);

                if (unityProduct.hasReceipt && ValidateReceipt(unityProduct))
                {
                    dpProduct.SetItemBought(true);
                }
                else
                {
                    dpProduct.SetItemBought(false);
                }
                products.Add(dpProduct);
            }

            return products;
        }

        private bool ValidateReceipt(Product product)
        {
            var isValid = true;

            // Only apple and android store support receipt validation.
            if (this is IAPStoreGooglePlay || this is IAPStoreiOS)
            {
                var validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

                try
                {
                    // On Google Play, result has a single product ID.
                    // On Apple stores, receipts contain multiple products.
                    IPurchaseReceipt[] result = validator.Validate(product.receipt);
                    var validReceipt = false;
                    foreach (IPurchaseReceipt receipt in result)
                    {
                        if (receipt.productID == product.definition.storeSpecificId)
                        {
                            validReceipt = true;
                            break;
                        }
                    }

                    isValid = validReceipt;
                }
                catch (IAPSecurityException)
                {
                    Debug.Log("Invalid receipt");
                    isValid = false;
                }
            }

            return isValid;
        }

        public List<BaseItemData> GetBoughtProducts()
        {
            var products = new List<BaseItemData>();

            foreach (Product unityProduct in _controller.products.all)
            {
                if (!unityProduct.hasReceipt || !ValidateReceipt(unityProduct))
                {
                    continue;
                }

                ProductMetadata metaData = unityProduct.metadata;
                ProductDefinition productDefinition = unityProduct.definition;

                var dpProduct = new BaseItemData(metaData.localizedTitle, metaData.localizedPriceString, productDefinition.type, productDefinition.storeSpecificId);
                products.Add(dpProduct);
            }

            return products;
        }

        /// <summary>
        /// Returns if the item passed to it is available to purchase.
        /// </summary>
        /// <param name="itemData"></param>
        /// <returns></returns>
        public bool CanPurchase(BaseItemData itemData)
        {
            Product product = _controller.products.WithID(itemData.ID);
            return product.availableToPurchase;
        }

        public void Purchase(BaseItemData itemData)
        {
            _controller.InitiatePurchase(itemData.ID);
        }

        public virtual void RestorePurchases()
        {
            var restoreError = RestoreIAPBaseError.NotImplemented;
            OnRestoringFailed?.Invoke(restoreError);
        }

        protected void SendOnRestoringSucceeded(List<BaseItemData> boughtProducts)
        {
            OnRestoringSucceeded?.Invoke(boughtProducts);
        }

        public virtual void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _controller = controller;
            Extensions = extensions;

            OnSetupSucceeded?.Invoke();
        }

        /// <summary>
        /// Called when Unity IAP encounters an unrecoverable initialization error.
        ///
        /// Note that this will not be called if Internet is unavailable; Unity IAP
        /// will attempt initialization until it becomes available.
        /// </summary>
        /// <param name="error">The reason why the store failed to initialize.</param>
        public virtual void OnInitializeFailed(InitializationFailureReason error)
        {
            InitializeIAPBaseError initError = ConvertUnityInitErrorToDPIAPError(error);
            OnSetupFailed?.Invoke(initError);
        }

        ///Converts the Initialization Fail Error given by Unity to one DRATEREX uses for better clarity.
        private InitializeIAPBaseError ConvertUnityInitErrorToDPIAPError(InitializationFailureReason error)
        {
            switch (error)
            {
                case InitializationFailureReason.AppNotKnown:
                    return InitializeIAPBaseError.AppUnknown;
                case InitializationFailureReason.NoProductsAvailable:
                    return InitializeIAPBaseError.NoIAPItems;
                case InitializationFailureReason.PurchasingUnavailable:
                    return InitializeIAPBaseError.IAPDisabledOnDevice;
                default:
                    return InitializeIAPBaseError.Unknown;
            }
        }

        /// <summary>
        /// Process Purchase is called automatically by Unity IAP when a purchase has finished.
        /// Reports the purchased item and completes the transaction.
        ///
        /// See http://docs.unity3d.com/Manual/UnityIAP.html for more details.
        /// </summary>
        public virtual PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs purchaseInfo)
        {
            Product product = purchaseInfo.purchasedProduct;

            if (!ValidateReceipt(product))
            {
                OnPurchasingFailed?.Invoke(IAPBasePurchaseError.SignatureInvalid);
                return PurchaseProcessingResult.Complete;
            }

            ProductMetadata metaData = product.metadata;
            ProductDefinition productDefinition = product.definition;
            var dpProduct = new BaseItemData(metaData.localizedTitle, metaData.localizedPriceString, productDefinition.type, productDefinition.storeSpecificId);

            OnPurchasingSucceeded?.Invoke(dpProduct);
            return PurchaseProcessingResult.Complete;
        }

        /// <summary>
        /// Called when a purchase fails.
        /// </summary>
        /// <param name="product">Which product we attempted to purchase.</param>
        /// <param name="error">The reason this purchase failed.</param>
        public virtual void OnPurchaseFailed(Product product, PurchaseFailureReason error)
        {
            IAPBasePurchaseError purchaseError = ConvertUnityPurchaseErrorToDPIAPError(error);
            OnPurchasingFailed?.Invoke(purchaseError);
        }

        /// <summary>
        /// Converts the UnityPurchaseError given by Unity to one that DRATEREX uses for better clarity.
        /// </summary>
        /// <returns>The DRATEREX IAP error based on the Unity Purchase Error.</returns>
        /// <param name="error">Error given by Unity.</param>
        private IAPBasePurchaseError ConvertUnityPurchaseErrorToDPIAPError(PurchaseFailureReason error)
        {
            switch (error)
            {
                case PurchaseFailureReason.ExistingPurchasePending:
                    return IAPBasePurchaseError.ExistingPurchasePending;
                case PurchaseFailureReason.PaymentDeclined:
                    return IAPBasePurchaseError.PaymentDeclined;
                case PurchaseFailureReason.ProductUnavailable:
                    return IAPBasePurchaseError.ItemUnavailable;
                case PurchaseFailureReason.PurchasingUnavailable:
                    return IAPBasePurchaseError.IAPUnavailable;
                case PurchaseFailureReason.SignatureInvalid:
                    return IAPBasePurchaseError.SignatureInvalid;
                case PurchaseFailureReason.UserCancelled:
                    return IAPBasePurchaseError.UserCancelled;
                case PurchaseFailureReason.Unknown:
                    return IAPBasePurchaseError.Unknown;
                default:
                    throw new ArgumentOutOfRangeException(nameof(error), error, null);
            }
        }
    }
}
