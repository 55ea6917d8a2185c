/*
 * The store layer's types: the items sold and their database, the store a platform sells through,
 * the purchase and restore actions over it, their results and errors, and the module's logger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

namespace DRATEREX.IAP.Base
{
    /// <summary>The store layer's log, off until IAP.ToggleLog switches it on.</summary>
    public static class Logger
    {
        private static bool _enabled;

        public static void Toggle(bool enabled) => _enabled = enabled;

        public static void Log(string message)
        {
            if (_enabled) Debug.Log("DPIAP Base : " + message);
        }
    }

    /// <summary>An item the store sells, as the store and the disk know it.</summary>
    public class BaseItemData
    {
        public BaseItemData(string name, string price, ProductType type, string id)
        {
            Name = name;
            ItemPrice = price;
            TypeOfProduct = type;
            ID = id;
        }

        public BaseItemData(string name, string price, int type, string id) : this(name, price, (ProductType)type, id) { }

        public string Name { get; private set; }
        public string ID { get; private set; }
        public string ItemPrice { get; private set; }
        public ProductType TypeOfProduct { get; private set; }
        public bool IsBought { get; private set; }

        /// <summary>Ownership once known stays: a later false (an old copy, a receipt not yet seen) does not take it back.</summary>
        public void SetItemBought(bool bought) => IsBought |= bought;
    }

    public class IAPItemDatabase
    {
        public List<BaseItemData> Items { get; private set; } = new List<BaseItemData>();

        public void AddItem(BaseItemData item) => Items.Add(item);

        public List<BaseItemData> GetItems() => Items;

        public BaseItemData GetItem(string id) => Items.FirstOrDefault(item => item.ID == id);
    }

    public interface IStore
    {
        event Action OnSetupSucceeded;
        event Action<InitializeIAPBaseError> OnSetupFailed;
        event Action<BaseItemData> OnPurchasingSucceeded;
        event Action<IAPBasePurchaseError> OnPurchasingFailed;
        event Action<List<BaseItemData>> OnRestoringSucceeded;
        event Action<RestoreIAPBaseError> OnRestoringFailed;

        void Setup(List<BaseItemData> itemsSold);
        List<BaseItemData> GetProducts();
        List<BaseItemData> GetBoughtProducts();
        bool CanPurchase(BaseItemData itemData);
        void Purchase(BaseItemData itemData);
        void RestorePurchases();
    }

    /// <summary>
    /// Asks the store for an item of the database and marks it bought in that database when the store
    /// reports it paid, also for payments it did not ask for (deferred ones, restored ones).
    /// </summary>
    public class PurchaseAction
    {
        public event Action<BaseItemData> OnSucceeded;
        public event Action<IAPBasePurchaseError> OnFailed;

        private readonly IStore _store;
        private readonly IAPItemDatabase _itemDatabase;

        public PurchaseAction(IStore store, IAPItemDatabase itemDatabase)
        {
            _store = store;
            _itemDatabase = itemDatabase;
            _store.OnPurchasingSucceeded += HandleOnPurchasingSucceeded;
            _store.OnPurchasingFailed += error => OnFailed?.Invoke(error);
        }

        public RequestPurchaseResult Purchase(string itemID)
        {
            var item = _itemDatabase.GetItem(itemID);
            if (item == null) return RequestPurchaseResult.ItemNotFound;
            if (!_store.CanPurchase(item)) return RequestPurchaseResult.ItemUnavailable;

            _store.Purchase(item);
            return RequestPurchaseResult.Requested;
        }

        private void HandleOnPurchasingSucceeded(BaseItemData paidItem)
        {
            var item = _itemDatabase.GetItem(paidItem.ID);
            if (item == null)
            {
                Logger.Log("Paid item " + paidItem.ID + " is not sold here.");
                return;
            }

            item.SetItemBought(true);
            OnSucceeded?.Invoke(item);
        }
    }

    public class RestoreAction
    {
        public event Action<List<BaseItemData>> OnSucceeded;
        public event Action<RestoreIAPBaseError> OnFailed;

        private readonly IStore _store;

        public RestoreAction(IStore store)
        {
            _store = store;
            _store.OnRestoringSucceeded += items => OnSucceeded?.Invoke(items);
            _store.OnRestoringFailed += error => OnFailed?.Invoke(error);
        }

        public void Restore() => _store.RestorePurchases();
    }

    public enum RequestPurchaseResult { Requested, ItemNotFound, ItemUnavailable }

    public enum IAPBasePurchaseError { Unknown, ExistingPurchasePending, PaymentDeclined, ItemUnavailable, IAPUnavailable, SignatureInvalid, UserCancelled }

    public enum InitializeIAPBaseError { Unknown, AppUnknown, NoIAPItems, IAPDisabledOnDevice }

    public enum RestoreIAPBaseError { Unknown, NotImplemented }

    /// <summary>A reader of one earlier version of the cached data; DataUpdater runs them in version order.</summary>
    public interface IParser
    {
        int GetVersion();
        bool CanParseCurrentFile();
        void UpdatePreviousVersion();
    }

    public interface IEncryptDataClient
    {
        void SetString(string key, string value);
        string GetString(string key, string defaultValue = "");
        bool HasKey(string key);
        void DeleteKey(string key);
    }
}
