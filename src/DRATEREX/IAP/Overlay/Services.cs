/*
 * The overlay's services, each implemented in Overlay.Unity and created by ObjectBuilder through
 * AssemblyUtility, and the flow's client (IAPInputProcessor).
 */
namespace DRATEREX.IAP.Overlay
{
    using System;
    using System.Collections.Generic;
    using DRATEREX.Deploy.Platforms;
    using DRATEREX.IAP.Base;
    using DRATEREX.IAP.Overlay.Data;
    using DRATEREX.IAP.Overlay.UI;
    using DRATEREX.IAP.Promises;

    public interface ILogger
    {
        bool Enabled { get; }
        void Toggle(bool enabled);
        void Log(string logMessage);
    }

    public interface IAnalyticEventLogger
    {
        void LogEvent(string name, Dictionary<string, string> parameters);
    }

    /// <summary>
    /// Hears each start-up step as it ends: views loaded, module initialized under an A/B test,
    /// cached or downloaded data, server unreachable, and store setup succeeding with data or
    /// failing with an error.
    /// </summary>
    public interface IFlowClient
    {
        IDPBaseProxy DPBaseProxy { get; }
        void DoUILoaded(IAPViews views, IPlatform platform);
        void DoModuleInitialized(ABTesting currentABTesting);
        void DoCachedBackendDataLoaded(IAPBackendData data);
        void DoBackendDataDownloaded(IAPBackendData data);
        void DoCannotConnectBackendServer();
        void DoIAPBaseSetupSucceeded(IAPBackendData data);
        void DoIAPBaseSetupFailed(InitializeIAPBaseError error);
    }

    public interface IDPBaseProxy
    {
        void SetABTesting(ABTesting abTesting);
        void SetBackendVersionRequested();
        void DoModuleInitialized();
        bool IsScreenBusy();
        void SetModuleOnScreen(bool onScreen);
        IPromise<string> GetFetchedData();
    }

    public interface IIAPDataLoader
    {
        bool HasDataCached { get; }
        /// <summary>
        /// Resolves with a BackendDataLoadingResult that carries a LoadingError next to the data,
        /// so a caller checks that value and not only whether the promise rejected.
        /// </summary>
        IPromise<BackendDataLoadingResult> LoadFromCache();
        IPromise SaveToCache(IAPBackendData data);
        IPromise<BackendDataLoadingResult> LoadFromInternet(IDPBaseProxy moduleProxy, bool forceRefresh = false);
    }

    public interface IUILoader
    {
        IPromise<IAPViews> LoadUI();
    }

    public interface ITimer
    {
        /// <summary>Calls onTimeOver after the seconds; returns the id Stop takes.</summary>
        int WaitSeconds(float seconds, Action onTimeOver);
        void Stop(int id);
    }

    public interface ISpriteLoader
    {
        bool IsCached(string imageURL);
        /// <summary>
        /// LoadSpriteFromWeb only fills the cache, so a web image still needs this call to get its
        /// ImageData.
        /// </summary>
        IPromise<ImageData> LoadSpriteFromDisk(string imageURL);
        /// <summary>Downloads the image into the cache only.</summary>
        IPromise LoadSpriteFromWeb(string imageURL);
        void Unload(object imageContent);
    }

    /// <summary>
    /// The overlay's analytics events, each with the item, its placement, the access point and the A/B
    /// test as parameters where known. Without a logger (none found) nothing is sent.
    /// </summary>
    public static class Analytics
    {
        /// <summary>
        /// Null until Initialize; Log returns early while it is null, so events raised before then
        /// are dropped, not queued.
        /// </summary>
        private static IAnalyticEventLogger _logger;
        /// <summary>
        /// Shared by all later events: Log_Enter sets it, and each event afterwards carries that
        /// access point until the next Log_Enter.
        /// </summary>
        private static string _accessPoint = string.Empty;

        /// <summary>
        /// Read afresh by every Log call, so setting it tags all later events; until then it is
        /// None.
        /// </summary>
        public static ABTesting ABTestingID { private get; set; }

        public static void Initialize(IAnalyticEventLogger logger)
        {
            _logger = logger;
        }

        public static void Log_PurchaseRequest(RequestPurchaseResult result) => Log("IAP_PurchaseRequest", "result", result.ToString());

        public static void Log_PurchaseResult(bool succeeded) => Log("IAP_PurchaseResult", "succeeded", succeeded.ToString());

        public static void Log_PurchaseScreenShown() => Log("IAP_PurchaseScreenShown");

        /// <summary>
        /// Stores the access point before logging so that IAP_Enter itself already carries it.
        /// </summary>
        public static void Log_Enter(string accessPoint)
        {
            _accessPoint = accessPoint;
            Log("IAP_Enter");
        }

        public static void Log_BigVideoTap(string id, int placement) => LogItem("IAP_BigVideoTap", id, placement);

        public static void Log_SmallVideoTap(string id, int placement) => LogItem("IAP_SmallVideoTap", id, placement);

        public static void Log_BigBuyTap(string id, int placement) => LogItem("IAP_BigBuyTap", id, placement);

        public static void Log_SmallBuyTap(string id, int placement) => LogItem("IAP_SmallBuyTap", id, placement);

        /// <summary>
        /// Example: LogItem("IAP_BigBuyTap", "gem", 2) sends item gem and placement "2" on top of
        /// accessPoint and abTesting.
        /// </summary>
        private static void LogItem(string name, string id, int placement) =>
            Log(name, "item", id, "placement", placement.ToString());

        private static void Log(string name, params string[] keysAndValues)
        {
            if (_logger == null) return;
            // The two common parameters go in first; a key/value pair that reuses their names
            // overwrites them through the indexer instead of throwing as Add would.
            var parameters = new Dictionary<string, string> { { "accessPoint", _accessPoint }, { "abTesting", ABTestingID.ToString() } };
            // Reads the arguments as key, value pairs; with an odd count the last key has no value
            // and is skipped, e.g. three strings give one pair.
            for (var i = 0; i + 1 < keysAndValues.Length; i += 2)
            {
                parameters[keysAndValues[i]] = keysAndValues[i + 1];
            }

            _logger.LogEvent(name, parameters);
        }
    }
}
