/*
 * Adapts IAPBase to the store layer. Setup turns the backend item list into an item database,
 * starts IAPBase for the current platform and returns a promise. The promise resolves with the
 * item list from a successful setup, or is rejected with a SetupFailedException. IAPBase's
 * purchase, purchase-failure and restore-failure events are raised again with simpler arguments,
 * purchases being reported by item ID. IsSetup becomes true only after a successful setup.
 */
namespace DRATEREX.IAP.Overlay
{
    using System.Collections.Generic;
    using DRATEREX.IAP.Base;
    using DRATEREX.IAP.Overlay.Data;
    using DRATEREX.IAP.Promises;
    using Deploy.Platforms;
    using Deploy.Runtime;

    public interface IIAPBaseConnector
    {
        event System.Action OnRestoreFailed;
        event System.Action<string> OnPurchaseSucceed;
        event System.Action<IAPBasePurchaseError> OnPurchaseFailed;
        List<BaseItemData> GetMostUpdatedData();

        void SetABTestingID(ABTesting abTesting);

        Promise<List<BaseItemData>> Setup(IAPBackendData iapData);

        bool IsSetup { get; }

        RequestPurchaseResult PurchaseItem(string itemID);
        void Restore();
        bool HasPurchasedItem(string itemID);
    }

    public class IAPBaseConnector : IIAPBaseConnector
    {
        public event System.Action OnRestoreFailed;

        public event System.Action<string> OnPurchaseSucceed;
        public event System.Action<IAPBasePurchaseError> OnPurchaseFailed;

        private readonly IAPBase _iapBase;
        /// <summary>
        /// True between starting IAPBase setup and its success or failure callback.
        /// </summary>
        private bool _isBeingSetup;

        /// <summary>
        /// Returned to every Setup call made while setup is running or after it has succeeded.
        /// </summary>
        private Promise<List<BaseItemData>> _setupIAPBaseConnectorPromise;

        public IAPBaseConnector()
        {
            _iapBase = new IAPBase();
            ListenToIAPBaseEvents();
        }

        public void SetABTestingID(ABTesting abTesting) { }

        public bool IsSetup { get; private set; }

        private void ListenToIAPBaseEvents()
        {
            _iapBase.OnRestoreFailed += IAPBase_OnRestoreFailed;
            _iapBase.OnPurchaseSucceed += IAPBase_OnPurchaseSucceed;
            _iapBase.OnPurchaseFailed += IAPBase_OnPurchaseFailed;
        }

        public List<BaseItemData> GetMostUpdatedData()
        {
            return _iapBase.GetMostUpdatedData();
        }

        public Promise<List<BaseItemData>> Setup(IAPBackendData iapData)
        {
            // Calls made during setup or after it succeeds get the same promise, and their data is
            // ignored. After a failure both flags are false, so the next call starts a fresh setup
            // with a new promise.
            if (IsSetup || _isBeingSetup)
            {
                return _setupIAPBaseConnectorPromise;
            }

            _setupIAPBaseConnectorPromise = new Promise<List<BaseItemData>>();

            IPlatform platform = GetPlatform();

            BaseItemData[] iapItemDatas = ConvertBackendDataToBaseData(iapData);

            IAPItemDatabase iapItemDatabase = GetItemDatabase(iapItemDatas);

            // Handlers are attached for each attempt and removed by whichever of the two fires, so
            // a retry does not leave duplicate subscriptions.
            _iapBase.OnSetupWasSuccessful += HandleOnSetupWasSuccessful;
            _iapBase.OnSetupWasUnsuccessful += HandleOnSetupWasUnsuccessful;
            _iapBase.Setup(platform, iapItemDatabase);

            _isBeingSetup = true;

            return _setupIAPBaseConnectorPromise;
        }

        private void HandleOnSetupWasSuccessful(List<BaseItemData> boughtItems)
        {
            _iapBase.OnSetupWasSuccessful -= HandleOnSetupWasSuccessful;
            _iapBase.OnSetupWasUnsuccessful -= HandleOnSetupWasUnsuccessful;

            IsSetup = true;
            _isBeingSetup = false;

            _setupIAPBaseConnectorPromise.Resolve(boughtItems);
        }

        private void HandleOnSetupWasUnsuccessful(InitializeIAPBaseError initializeError)
        {
            _iapBase.OnSetupWasSuccessful -= HandleOnSetupWasSuccessful;
            _iapBase.OnSetupWasUnsuccessful -= HandleOnSetupWasUnsuccessful;

            _isBeingSetup = false;

            _setupIAPBaseConnectorPromise.Reject(new SetupFailedException(initializeError));
        }

        private static IPlatform GetPlatform()
        {
            return BuildChecker.GetPlatform();
        }

        private static BaseItemData[] ConvertBackendDataToBaseData(IAPBackendData backendData)
        {
            BackendItemData[] backendItemDatas = backendData.BackendItemDatas;
            BaseItemData[] iapItemDatas = new BaseItemData[backendItemDatas.Length];
            for (int i = 0; i < backendItemDatas.Length; i++)
            {
                BackendItemData backendItemData = backendItemDatas[i];

                // The backend ID fills both the first and last arguments, the second is empty and
                // ItemType is passed as its int value. Items keep their backend order, so three
                // backend items give a three-element array in the same order.
                BaseItemData dataToStore = new BaseItemData(backendItemData.ID, string.Empty,
                    (int)backendItemData.ItemType, backendItemData.ID);
                iapItemDatas[i] = dataToStore;
            }

            return iapItemDatas;
        }

        private static IAPItemDatabase GetItemDatabase(BaseItemData[] iapItemDatas)
        {
            IAPItemDatabase database = new IAPItemDatabase();
            for (int i = 0; i < iapItemDatas.Length; i++)
            {
                database.AddItem(iapItemDatas[i]);
            }

            return database;
        }

        /// <summary>
        /// Passes the request straight to IAPBase. The input processor checks IsSetup before
        /// calling this.
        /// </summary>
        public RequestPurchaseResult PurchaseItem(string itemID)
        {
            return _iapBase.Purchase(itemID);
        }

        /// <summary>
        /// Subscribers receive only the item ID; if there is no subscriber, the event is dropped.
        /// </summary>
        private void IAPBase_OnPurchaseSucceed(BaseItemData iapItemData)
        {
            if (OnPurchaseSucceed != null)
            {
                OnPurchaseSucceed(iapItemData.ID);
            }
        }

        private void IAPBase_OnPurchaseFailed(IAPBasePurchaseError purchaseError)
        {
            if (OnPurchaseFailed != null)
            {
                OnPurchaseFailed(purchaseError);
            }
        }

        public void Restore()
        {
            _iapBase.Restore();
        }

        private void IAPBase_OnRestoreFailed()
        {
            if (OnRestoreFailed != null)
            {
                OnRestoreFailed();
            }
        }

        /// <summary>
        /// Answers from IAPBase directly, without checking IsSetup.
        /// </summary>
        public bool HasPurchasedItem(string itemID)
        {
            return _iapBase.IsPurchased(itemID);
        }
    }
}
