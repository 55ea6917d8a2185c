/*
 * Sits between the game, the store flow and the store UI. The flow calls its Do* methods as the UI
 * loads, as backend data arrives and as store setup finishes, and it passes each step on to the
 * starter and store controllers. Show and hide requests made before the UI has loaded are kept in
 * flags and replayed once DoUILoaded builds the controllers. Buy and restore clicks go to the
 * connector only after it reports IsSetup. The connector's purchase and restore events come back
 * here to update the UI, analytics and the game listener.
 */
namespace DRATEREX.IAP
{
    using DRATEREX.Deploy.Platforms;
    using DRATEREX.IAP.Base;
    using DRATEREX.IAP.Overlay;
    using DRATEREX.IAP.Overlay.Data;
    using DRATEREX.IAP.Overlay.UI;

    public class IAPInputProcessor : IFlowClient
    {
        private readonly IDPBaseProxy _moduleProxy;
        private readonly IIAPBaseConnector _iapBaseConnector;

        private StarterUIController _starterUIController;
        private StoreUIController _storeUIController;
        private IPopup _popup;

        /// <summary>
        /// These record show requests made while the controllers are still null.
        /// DisplayUI_If_WasRequested_BeforeLoaded reads them once the UI is loaded.
        /// </summary>
        private bool _showStarterUiOnLoad;
        private bool _showStoreUiOnLoad;
        private string _accessPointOnLoad;

        private readonly IIAPListener _listener;

        /// <summary>
        /// Stays true while the open shop was reached through the starter button, so closing the
        /// shop brings the starter button back.
        /// </summary>
        private bool _fromStarterButton;

        /// <summary>
        /// Set only when a purchase request actually reaches the connector, and cleared by the next
        /// success or failure event. A success is logged to analytics only while this is set, but
        /// failures are always logged.
        /// </summary>
        private bool _triggerByUserAction;

        public IAPInputProcessor(IIAPBaseConnector iapBaseConnector, IIAPListener listener, IDPBaseProxy moduleProxy)
        {
            _iapBaseConnector = iapBaseConnector;
            // When ObjectBuilder builds this processor, the connector is the same cached instance
            // the Flow receives, so these handlers also hear about purchases made through it.
            ListenToBaseConnectorEvents();

            _listener = listener;
            _moduleProxy = moduleProxy;
            // In mock mode ObjectBuilder returns MockedPopup here, so that field must be assigned
            // before this processor is built.
            _popup = ObjectBuilder.Instance.BuildPopup();
        }

        public IDPBaseProxy DPBaseProxy
        {
            get { return _moduleProxy; }
        }

        public bool HasPurchasedItem(string itemID)
        {
            return _iapBaseConnector.HasPurchasedItem(itemID);
        }

        private void ListenToBaseConnectorEvents()
        {
            _iapBaseConnector.OnRestoreFailed += IAPBaseConnector_OnRestoreFailed;
            _iapBaseConnector.OnPurchaseSucceed += IAPBaseConnector_OnPurchaseSucceed;
            _iapBaseConnector.OnPurchaseFailed += IAPBaseConnector_OnPurchaseFailed;
        }

        #region FlowClient functions
        /// <summary>
        /// The controllers are built and their buy and restore callbacks wired before any earlier
        /// show request is replayed, so the replay sees fully wired controllers.
        /// </summary>
        public void DoUILoaded(IAPViews views, IPlatform platform)
        {
            // OpenShop is handed to the starter controller, which calls it when its shop button is
            // clicked while the screen is not covered.
            _starterUIController = ObjectBuilder.Instance.BuildStarterUIController(views.StarterUI, OpenShop);
            _storeUIController = ObjectBuilder.Instance.BuildStoreUIController(views.StoreUI);

            _storeUIController.OnBuyingItem = StoreUIController_OnBuyingItem;
            _storeUIController.OnRestoringItems = StoreUIController_OnRestoringItems;

            if (!SupportRestoreButton(platform))
            {
                _storeUIController.HideRestoreButton();
            }

            DisplayUI_If_WasRequested_BeforeLoaded();
        }

        /// <summary>
        /// Pushes the A/B test into the proxy, marks the backend version as requested and lets the
        /// proxy finish initializing, in that order. Any exception is logged with its stack trace
        /// and rethrown unchanged, so the caller still sees it.
        /// </summary>
        public void DoModuleInitialized(ABTesting currentABTesting)
        {
            try
            {
                _moduleProxy.SetABTesting(currentABTesting);
                _moduleProxy.SetBackendVersionRequested();
                _moduleProxy.DoModuleInitialized();
            }
            catch (System.Exception e)
            {
                Logger.Log("Exception occured when initializing the module " + e.Message + "\n" + e.StackTrace);
                throw;
            }
        }

        private void DisplayUI_If_WasRequested_BeforeLoaded()
        {
            if (_showStarterUiOnLoad)
            {
                ShowStarterUI();
            }

            if (_showStoreUiOnLoad)
            {
                // The replay passes no starter flag, so a store opened this way does not bring the
                // starter button back when it closes.
                ShowStoreUI(_accessPointOnLoad);
            }
        }

        private void OpenShop()
        {
            HideStarterUI();
            // Passing true makes closing this shop show the starter button again.
            ShowStoreUI("Start", true);
        }

        private void StoreUIController_OnShopClosed()
        {
            // The close callback is attached on every open and removed here, so each open is
            // handled by at most one close.
            _storeUIController.OnShopClosed = null;

            if (_fromStarterButton)
            {
                ShowStarterUI();
            }

            HideStoreUI();
        }

        public void ShowStarterUI()
        {
            if (_starterUIController != null)
            {
                _starterUIController.ShowUI();
            }
            else
            {
                _showStarterUiOnLoad = true;
            }
        }

        public void HideStarterUI()
        {
            if (_starterUIController != null)
            {
                _starterUIController.HideUI();
            }
            else
            {
                _showStarterUiOnLoad = false;
            }
        }

        /// <summary>
        /// _fromStarterButton is overwritten before any check, even when the screen is busy and the
        /// store does not open.
        /// </summary>
        public void ShowStoreUI(string accessPoint, bool fromStarterButton = false)
        {
            _fromStarterButton = fromStarterButton;

            if (_storeUIController != null)
            {
                // While the proxy reports a busy screen, the request is dropped, not queued.
                if (_moduleProxy.IsScreenBusy())
                {
                    return;
                }

                // Marks the module as on screen before opening; HideStoreUI clears this again.
                _moduleProxy.SetModuleOnScreen(true);
                _storeUIController.OnShopClosed = StoreUIController_OnShopClosed;
                _storeUIController.Open(accessPoint);
                _listener.DoToggleStoreUI(true);
            }
            else
            {
                // Before the UI loads, only the latest access point is kept.
                _showStoreUiOnLoad = true;
                _accessPointOnLoad = accessPoint;
            }
        }

        public void HideStoreUI()
        {
            if (_storeUIController != null)
            {
                _moduleProxy.SetModuleOnScreen(false);
                _storeUIController.Close();
                _listener.DoToggleStoreUI(false);
            }
            else
            {
                _showStoreUiOnLoad = false;
            }
        }

        /// <summary>
        /// The A/B test ID goes to the connector and to analytics before both controllers refresh.
        /// </summary>
        public void DoCachedBackendDataLoaded(IAPBackendData data)
        {
            _iapBaseConnector.SetABTestingID(data.ABTestingID);
            Analytics.ABTestingID = data.ABTestingID;
            _starterUIController.DoBackendDataLoaded(data);
            _storeUIController.DoCachedBackendDataLoaded(data);
        }

        public void DoCannotConnectBackendServer()
        {
            _storeUIController.DoCannotConnectBackendServer();
        }

        /// <summary>
        /// Same steps as DoCachedBackendDataLoaded, except that the store controller is told the
        /// data was downloaded rather than read from cache.
        /// </summary>
        public void DoBackendDataDownloaded(IAPBackendData data)
        {
            _iapBaseConnector.SetABTestingID(data.ABTestingID);
            Analytics.ABTestingID = data.ABTestingID;
            _starterUIController.DoBackendDataLoaded(data);
            _storeUIController.DoBackendDataDownloaded(data);
        }

        /// <summary>
        /// The store UI is updated before the listener hears that setup completed.
        /// </summary>
        public void DoIAPBaseSetupSucceeded(IAPBackendData data)
        {
            _storeUIController.DoIAPBaseSetupSucceed(data);
            _listener.DoSetupCompleted();
        }

        public void DoIAPBaseSetupFailed(InitializeIAPBaseError error)
        {
            _storeUIController.DoIAPBaseSetupFailed(error);
        }
        #endregion

        #region UI Events handling
        public void StoreUIController_OnBuyingItem(string id)
        {
            Logger.Log("Requested purchase of : " + id);

            // RequestPurchase returns false only when the connector is not set up. In that case
            // nothing was sent, and the store is told the purchase failed with Unknown.
            bool error = RequestPurchase(id);
            if (!error)
            {
                _storeUIController.DoPurchaseFailed(IAPBasePurchaseError.Unknown);
            }
        }

        public void PurchaseItemOutsideOfUI(string id)
        {
            // Same check without the store UI: when the connector is not set up, the
            // BuyItemNoInternet popup is shown instead.
            bool error = RequestPurchase(id);
            if (!error)
            {
                ShowMessagePopup(PopupMessage.BuyItemNoInternet);
            }
        }

        private void ShowMessagePopup(PopupMessage message)
        {
            _popup.ShowMessage(message);
        }

        private bool RequestPurchase(string id)
        {
            // The purchase is sent only after the connector's setup has succeeded. Otherwise this
            // returns false and nothing is logged to analytics.
            bool wasRequestSuccessful = _iapBaseConnector.IsSetup;

            if (wasRequestSuccessful)
            {
                _triggerByUserAction = true;
                RequestPurchaseResult result = _iapBaseConnector.PurchaseItem(id);
                // The request result is logged right away; the outcome comes later through
                // OnPurchaseSucceed or OnPurchaseFailed.
                Analytics.Log_PurchaseRequest(result);
            }

            return wasRequestSuccessful;
        }

        public void IAPBaseConnector_OnPurchaseSucceed(string itemPurchasedID)
        {
            Logger.Log("Purchase of " + itemPurchasedID + " succeed");

            if (_triggerByUserAction)
            {
                Analytics.Log_PurchaseResult(true);
                _triggerByUserAction = false;
            }

            // The store is refreshed with the connector's latest item data, then the listener is
            // told which ID was bought. This also runs for successes this class did not request.
            _storeUIController.DoSucceedPurchaseItem(_iapBaseConnector.GetMostUpdatedData());
            _listener.DoItemBought(itemPurchasedID);
        }

        public void IAPBaseConnector_OnPurchaseFailed(IAPBasePurchaseError purchaseError)
        {
            Logger.Log("Purchase failed with error : " + purchaseError);

            // Failures are logged whether or not this class requested the purchase.
            Analytics.Log_PurchaseResult(false);
            _storeUIController.DoPurchaseFailed(purchaseError);

            _triggerByUserAction = false;
        }

        private void StoreUIController_OnRestoringItems()
        {
            Logger.Log("Requested Restore items");

            // Restore is attempted only after setup. Otherwise the store shows a restore failure
            // at once, the same as when the connector reports one.
            if (_iapBaseConnector.IsSetup)
            {
                _iapBaseConnector.Restore();
            }
            else
            {
                _storeUIController.DoRestoreFailed();
            }
        }

        public void IAPBaseConnector_OnRestoreFailed()
        {
            _storeUIController.DoRestoreFailed();
        }
        #endregion

        /// <summary>
        /// Compares exact runtime types, so only Google and Amazon hide the restore button. Any
        /// other platform keeps it, including a type derived from those two.
        /// </summary>
        private static bool SupportRestoreButton(IPlatform platform)
        {
            return platform.GetType() != typeof(Google)
                && platform.GetType() != typeof(Amazon);
        }
    }
}
