/*
 * Exposes the purchase overlay to the game through static calls that all forward to one input
 * processor. Initialize builds the logger, analytics, that processor and a flow controller, then
 * starts the flow for the current platform. It must run before the show, hide, purchase and
 * ownership calls, because they all use the processor it builds. Game callbacks go through a
 * wrapper that exists from the start, so a listener can be assigned before or after Initialize.
 */
namespace DRATEREX.IAP
{
    using DRATEREX.Deploy.Platforms;
    using DRATEREX.Deploy.Runtime;
    using DRATEREX.IAP.Base;
    using DRATEREX.IAP.Exceptions;
    using DRATEREX.IAP.Overlay;
    using DRATEREX.IAP.Overlay.Data;
    using DRATEREX.IAP.Overlay.UI;

    using JetBrains.Annotations;

    public static class IAP
    {
        public const string IAPModuleKey = "DPIAP";
        public const int BackendVersion = 1;
        public const string SplashscreenAccessPoint = "Start";

        /// <summary>
        /// Created once and handed to the processor in Initialize, so later assignments to Listener
        /// reach it without rebuilding anything.
        /// </summary>
        private static readonly IAPNullableListener IAPNullableListener = new IAPNullableListener();
        private static IAPInputProcessor _iapInputProcessor;
        private static ILogger _logger;
        /// <summary>
        /// Kept so that a logger built later by Initialize starts in the state last chosen with
        /// ToggleLog.
        /// </summary>
        private static bool _loggerEnabled;

        [PublicAPI]
        public static IIAPListener Listener
        {
            set => IAPNullableListener.Listener = value;
        }

        [PublicAPI]
        public static void ShowStarterUI()
        {
            _iapInputProcessor.ShowStarterUI();
        }

        [PublicAPI]
        public static void HideStarterUI()
        {
            _iapInputProcessor.HideStarterUI();
        }

        [PublicAPI]
        public static void ShowStoreUI(string accessPoint)
        {
            _iapInputProcessor.ShowStoreUI(accessPoint, false);
        }

        [PublicAPI]
        public static void HideStoreUI()
        {
            _iapInputProcessor.HideStoreUI();
        }

        [PublicAPI]
        public static void PurchaseItem(string itemID)
        {
            _iapInputProcessor.PurchaseItemOutsideOfUI(itemID);
        }

        [PublicAPI]
        public static bool HasPurchasedItem(string itemID)
        {
            // Before Initialize there is no processor: the store layer answers from the disk.
            return _iapInputProcessor != null ? _iapInputProcessor.HasPurchasedItem(itemID) : new IAPBase().IsPurchased(itemID);
        }

        [PublicAPI]
        public static void ToggleLog(bool enabled)
        {
            _loggerEnabled = enabled;
            // Switches both this class's logger and the Base logger, so one call controls all
            // logging in the module.
            Logger.Toggle(enabled);
            DRATEREX.IAP.Base.Logger.Toggle(enabled);
        }

        public static void Initialize(IDPBaseProxy moduleProxy)
        {
            // A second call throws IAPInitializedException instead of building a second processor
            // and flow.
            if (_iapInputProcessor == null)
            {
                Logger = ObjectBuilder.BuildLogger();
                Logger.Toggle(_loggerEnabled);
                Logger.Log("Initialize IAP");

                Analytics.Initialize(AssemblyUtility.InstantiateAnalyticEventLogger());

                _iapInputProcessor = ObjectBuilder.Instance.BuildIAPInputProcessor(IAPNullableListener, moduleProxy);
                var flow = ObjectBuilder.Instance.BuildFlowCtrl(_iapInputProcessor);
                flow.Start(BuildChecker.GetPlatform());
            }
            else
            {
                Logger.Log("IAP already Initialized");
                throw new IAPInitializedException();
            }
        }

        public static ILogger Logger
        {
            get
            {
                // Creates a fallback logger on first use so logging works before Initialize, which
                // then replaces it with the built logger.
                if (_logger == null)
                {
                    _logger = new InternalLogger();
                }

                return _logger;
            }
            private set => _logger = value;
        }
    }

    /// <summary>
    /// Each callback is forwarded only when a listener is set; with none set, the event is dropped.
    /// </summary>
    public class IAPNullableListener : IIAPListener
    {
        public IIAPListener Listener { private get; set; }

        public void DoSetupCompleted()
        {
            if (Listener != null)
            {
                Listener.DoSetupCompleted();
            }
        }

        public void DoToggleStoreUI(bool isOpen)
        {
            if (Listener != null)
            {
                Listener.DoToggleStoreUI(isOpen);
            }
        }

        public void DoItemBought(string ID)
        {
            if (Listener != null)
            {
                Listener.DoItemBought(ID);
            }
        }
    }
}
