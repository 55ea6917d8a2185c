// Stand-in for the store (Unity IAP, UnityEngine.Purchasing): billing is not rebuilt. The types the
// scripts use, and the device's billing service that UnityPurchasing.Initialize reaches
// (EngineHost.BillingService, asked on the next frame). By default that is the stand-in store (StandInStore below): it
// initializes with the products it was configured with, answers every purchase as not paid and every
// restore with nothing. It holds no switch to pay; a test that needs a paid store implements the store
// interfaces itself and sets it as the billing service.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public enum AndroidStore { GooglePlay, AmazonAppStore }

    public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

    public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, Unknown }

    public enum PurchaseProcessingResult { Complete, Pending }

    public interface IPurchasingModule { }

    public interface IStoreConfiguration { }

    public interface IGooglePlayConfiguration : IStoreConfiguration
    {
        void SetPublicKey(string key);
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(string productId);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
    }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) { this.id = storeSpecificId = id; this.type = type; }
        public string id { get; }
        public string storeSpecificId { get; }
        public ProductType type { get; }
    }

    public class ProductMetadata
    {
        public string localizedTitle { get; set; }
        public string localizedPriceString { get; set; }
    }

    public class Product
    {
        public Product(ProductDefinition definition, ProductMetadata metadata, bool availableToPurchase, string receipt)
        {
            this.definition = definition; this.metadata = metadata; this.availableToPurchase = availableToPurchase; this.receipt = receipt;
        }
        public ProductDefinition definition { get; }
        public ProductMetadata metadata { get; }
        public bool availableToPurchase { get; }
        public string receipt { get; }
        public bool hasReceipt => !string.IsNullOrEmpty(receipt);
    }

    public class ProductCollection
    {
        public ProductCollection(Product[] all) { this.all = all; }
        public Product[] all { get; }
        public Product WithID(string id) => all.FirstOrDefault(product => product.definition.id == id);
    }

    public class PurchaseEventArgs
    {
        public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
        public Product purchasedProduct { get; }
    }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public AndroidStore? appStore { get; private set; }
        /// <summary>
        /// Each call makes a new module in this stub, where Unity IAP hands back one shared
        /// instance.
        /// </summary>
        public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
        public static StandardPurchasingModule Instance(AndroidStore store) => new StandardPurchasingModule { appStore = store };
    }

    public class ConfigurationBuilder : IGooglePlayConfiguration
    {
        private ConfigurationBuilder(IPurchasingModule module) { this.module = module; }
        public IPurchasingModule module { get; }
        public List<ProductDefinition> products { get; } = new List<ProductDefinition>();
        public string googlePublicKey { get; private set; }

        /// <summary>
        /// Only the first module is kept and the rest are ignored, unlike Unity IAP, which builds
        /// its configuration from every module passed.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) => new ConfigurationBuilder(first);

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            products.Add(new ProductDefinition(id, type));
            return this;
        }

        /// <summary>The builder keeps the store settings itself.</summary>
        public T Configure<T>() where T : IStoreConfiguration => (T)(object)this;

        public void SetPublicKey(string key) => googlePublicKey = key;
    }

    public static class UnityPurchasing
    {
        /// <summary>The billing service answers on a later frame, as the device's store answers asynchronously.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) =>
            EngineHost.AtNextFrame(() => EngineHost.BillingService(listener, builder));
    }

    /// <summary>The stand-in store: every product available, no price known, nothing ever paid or restored.</summary>
    internal sealed class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
    {
        private readonly IStoreListener listener;

        private StandInStore(IStoreListener listener, IEnumerable<ProductDefinition> definitions)
        {
            this.listener = listener;
            products = new ProductCollection(definitions.Select(definition =>
                new Product(definition, new ProductMetadata { localizedTitle = definition.id, localizedPriceString = string.Empty }, true, null)).ToArray());
        }

        internal static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            if (builder.products.Count == 0)
            {
                listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
                return;
            }

            var store = new StandInStore(listener, builder.products);
            listener.OnInitialized(store, store);
        }

        public ProductCollection products { get; }

        public void InitiatePurchase(string productId)
        {
            var product = products.WithID(productId);
            listener.OnPurchaseFailed(product, product == null ? PurchaseFailureReason.ProductUnavailable : PurchaseFailureReason.PaymentDeclined);
        }

        public T GetExtension<T>() where T : IStoreExtension => this is T extension ? extension : default;

        public void RestoreTransactions(Action<bool> callback) => callback(true);
    }
}

namespace UnityEngine
{
    public static partial class EngineHost
    {
        /// <summary>The device's billing service (see UnityEngine.Purchasing); Reset puts the stand-in store back.</summary>
        public static Action<Purchasing.IStoreListener, Purchasing.ConfigurationBuilder> BillingService = Purchasing.StandInStore.Initialize;

        private static readonly bool BillingServiceResets = ResetBillingServiceOnReset();

        private static bool ResetBillingServiceOnReset()
        {
            ResetHooks += () => BillingService = Purchasing.StandInStore.Initialize;
            return true;
        }
    }
}
