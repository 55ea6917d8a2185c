/*
 * Coordinates store setup, ownership merging, saving, purchases and restores behind one object.
 * Setup creates a SetupAction. On success, the chosen store's products are merged with the best
 * local data, the result is saved through StorageAction, and purchase and restore actions are
 * built against that store and database. Purchase and Restore work only after that success path
 * has run. Ownership queries read the synchronized database first, then the in-memory cache, then
 * disk.
 */
using System;
using System.Collections.Generic;
using DRATEREX.Deploy.Platforms;

namespace DRATEREX.IAP.Base
{
    public class IAPBase
    {
        private SetupAction _setupAction;
        private readonly StorageAction _storageAction;
        /// <summary>
        /// These two stay null until setup succeeds, so calling Purchase or Restore before then
        /// throws NullReferenceException.
        /// </summary>
        private PurchaseAction _purchaseAction;
        private RestoreAction _restoreAction;
        
        private IAPItemDatabase _cachedItemDatabase;
        private IAPItemDatabase _synchronizedItemDatabase;
        private IStore _selectedStore;

        public event Action<List<BaseItemData>> OnSetupWasSuccessful;
        public event Action<InitializeIAPBaseError> OnSetupWasUnsuccessful;
        public event Action OnRestoreFailed;
        public event Action<BaseItemData> OnPurchaseSucceed;
        public event Action<IAPBasePurchaseError> OnPurchaseFailed;

        public IAPBase()
        {
            _storageAction = new StorageAction(new StorageIO());            
        }

        /// <summary>
        /// Picks the freshest source in this order: the synchronized database, then the in-memory
        /// cache, then disk. It returns an empty list when none of them yields data, and each call
        /// copies the items into a new list.
        /// </summary>
        public List<BaseItemData> GetMostUpdatedData()
        {
            var list = new List<BaseItemData>();
            
            if (_synchronizedItemDatabase != null)
            {
                list.AddRange(_synchronizedItemDatabase.GetItems());
                return list;
            }
            
            if (_cachedItemDatabase != null)
            {
                list.AddRange(_cachedItemDatabase.GetItems());
                return list;
            }
           
            if( _cachedItemDatabase == null && _storageAction.HasCache())
            {
                // The disk copy is kept as the in-memory cache, so later calls skip the disk read.
                _cachedItemDatabase = _storageAction.LoadFromDisk();
                
                if (_cachedItemDatabase != null)
                {
                    _storageAction.StoreToDisk(_cachedItemDatabase);
                    list.AddRange(_cachedItemDatabase.GetItems());
                }
            }
            
            return list;
        }
        
        /// <summary>
        /// Each call creates a fresh SetupAction, and both handlers detach themselves on either
        /// outcome, so each instance reports only once.
        /// </summary>
        public void Setup(IPlatform platform, IAPItemDatabase itemDatabase)
        {
            _setupAction = new SetupAction(platform, itemDatabase);
            _setupAction.OnFailed += OnSetupFailed;
            _setupAction.OnSucceeded += OnSetupSucceeded;
            _setupAction.Setup();
        }

        private void OnSetupFailed(InitializeIAPBaseError initializeError)
        {
            _setupAction.OnFailed -= OnSetupFailed;
            _setupAction.OnSucceeded -= OnSetupSucceeded;
            OnSetupWasUnsuccessful?.Invoke(initializeError);
        }

        private void OnSetupSucceeded(IStore selectedStore)
        {
            _setupAction.OnFailed -= OnSetupFailed;
            _setupAction.OnSucceeded -= OnSetupSucceeded;
            _selectedStore = selectedStore;

            // Merging must run before saving and before the actions are built, because both use
            // _synchronizedItemDatabase, which is null until this completes.
            SynchronizeWithCacheData();
            
            _storageAction.StoreToDisk(_synchronizedItemDatabase);
            
            SetupBuyAction();
            SetupRestoreAction();
            
            OnSetupWasSuccessful?.Invoke(_synchronizedItemDatabase.GetItems());
        }

        private void SynchronizeWithCacheData()
        {
            // Only products the store returns are kept, and cached entries with IDs the store
            // lacks are dropped. Example: the store gives A and B, and the cache has A and C as
            // bought, so the result is A bought, B with its store state, and no C.
            var productsFromStore = _selectedStore.GetProducts();
            // After a repeated Setup, this returns the previous synchronized data rather than the
            // disk cache.
            var cachedProducts = GetMostUpdatedData();
            var list = new List<BaseItemData>();

            foreach (var productFromStore in productsFromStore)
            {
                foreach (var cachedProduct in cachedProducts)
                {
                    // There is no break, so if the cache holds duplicate IDs, the last match sets
                    // the ownership flag.
                    if (cachedProduct.ID != productFromStore.ID) continue;
                    
                    productFromStore.SetItemBought(cachedProduct.IsBought);
                }
                
                list.Add(productFromStore);
            }

            _synchronizedItemDatabase = new IAPItemDatabase();
            
            foreach (var itemData in list)
            {
                _synchronizedItemDatabase.AddItem(itemData);
            }
        }
        
        private void SetupBuyAction()
        {
            // The purchase action receives the same database instance that OnBuyingSucceeded later
            // saves.
            _purchaseAction = new PurchaseAction(_selectedStore, _synchronizedItemDatabase);
            
            _purchaseAction.OnFailed += OnBuyingFailed;
            _purchaseAction.OnSucceeded += OnBuyingSucceeded;
        }
        
        private void SetupRestoreAction()
        {
            _restoreAction = new RestoreAction(_selectedStore);
            
            _restoreAction.OnFailed += OnRestoringFailed;
            _restoreAction.OnSucceeded += OnRestoringSucceeded;
        }
        
        public RequestPurchaseResult Purchase(string itemID)
        {
            return _purchaseAction.Purchase(itemID);
        }

        private void OnBuyingFailed(IAPBasePurchaseError purchaseError)
        {
            OnPurchaseFailed?.Invoke(purchaseError);
        }

        private void OnBuyingSucceeded(BaseItemData itemData)
        {
            // Saves the shared database instance held by the purchase action before notifying
            // listeners.
            _storageAction.StoreToDisk(_synchronizedItemDatabase);
            OnPurchaseSucceed?.Invoke(itemData);
        }

        public void Restore()
        {
            _restoreAction.Restore();
        }
        
        private void OnRestoringFailed(RestoreIAPBaseError restoreError)
        {
            Logger.Log($"Restoring of item failed: {restoreError}");
            OnRestoreFailed?.Invoke();
        }

        private static void OnRestoringSucceeded(List<BaseItemData> boughtItems)
        {
            Logger.Log("Restoring of item succeeded");
        }
        
        /// <summary>
        /// Uses the same source order as GetMostUpdatedData, so it may load from disk. The first
        /// matching ID decides the result, and an unknown ID or empty data gives false.
        /// </summary>
        public bool IsPurchased(string itemID)
        {
            foreach (var item in GetMostUpdatedData())
            {
                if (item.ID == itemID)
                {
                    return item.IsBought;
                }
            }

            return false;
        }
    }
}
