/*
 * Drives module startup. It loads the store UI and reports it to the client, then optionally
 * restores item data from the local cache. It then downloads fresh data, validates it, merges it
 * with the store's ownership and prices, caches it and sets up the store. Every branch of the
 * cache step ends by reporting the module initialized and starting the download, so the internet
 * load always follows. Failed downloads and failed store setup each retry on a timer with no
 * limit. The store is set up only with downloaded data, never with cached data alone.
 */
namespace DRATEREX.IAP.Overlay
{
    using System;

    using DRATEREX.Deploy.Platforms;
    using DRATEREX.IAP.Base;
    using DRATEREX.IAP.Overlay.Data;
    using DRATEREX.IAP.Overlay.UI;
    using DRATEREX.IAP.Promises;

    public class Flow
    {
        /// <summary>
        /// Seconds between retries, used both for reconnecting to the backend and for store setup.
        /// </summary>
        private const float CheckInternetInterval = 4f;

        private readonly IUILoader _uiLoader;
        private readonly IIAPDataLoader _dataLoader;
        private readonly IIAPBaseConnector _iapBaseConnector;
        private readonly ITimer _timer;
        private readonly IFlowClient _client;

        private IAPBackendData _iapCachedData;
        /// <summary>
        /// Set only from a successful download; SetupStore and its retries read it, so it must be
        /// assigned before SetupStore runs.
        /// </summary>
        private IAPBackendData _iapBackendData;

        public Flow(IUILoader uiLoader, IIAPDataLoader dataLoader, IIAPBaseConnector baseConnector, ITimer timer, IFlowClient client)
        {
            _uiLoader = uiLoader;
            _dataLoader = dataLoader;
            _iapBaseConnector = baseConnector;
            _timer = timer;
            _client = client;
        }

        public void Start(IPlatform platform)
        {
            IAP.Logger.Log("Loading IAP Scene");
            _uiLoader.LoadUI()
                .Then(views =>
                {
                    _client.DoUILoaded(views, platform);
                })
                .Then(views =>
                {
                    if (_dataLoader.HasDataCached)
                    {
                        IAP.Logger.Log("Load backend iap data from cache");
                        _dataLoader.LoadFromCache()
                            .Then(result =>
                            {
                                // Only these two errors discard the cached data; other results are
                                // merged and shown to the client.
                                if (result.LoadingError != LoadingError.CacheError &&
                                    result.LoadingError != LoadingError.DifferentCacheVersion)
                                {
                                    DataSynchronizer.SynchronizeData(_iapBaseConnector.GetMostUpdatedData(),
                                        result.BackendData);
                                    _client.DoCachedBackendDataLoaded(result.BackendData);

                                    // The version is stamped before every save, here and again
                                    // after download and after store setup.
                                    result.BackendData.BackendVersion = IAP.BackendVersion;
                                    _dataLoader.SaveToCache(result.BackendData)
                                        .Then(() =>
                                        {
                                            // Initialization is reported only after the resave
                                            // finishes, with the cached A/B test ID; the fallback
                                            // branches report ABTesting.None.
                                            _client.DoModuleInitialized(result.BackendData.ABTestingID);
                                            LoadInternetData();
                                        })
                                        .Catch(e =>
                                        {
                                            // A failed resave still reports the module and starts the download.
                                            IAP.Logger.Log($"Resaving the cached data failed : \n{e.Message}");
                                            _client.DoModuleInitialized(result.BackendData.ABTestingID);
                                            LoadInternetData();
                                        });
                                }
                                else
                                {
                                    _client.DoModuleInitialized(ABTesting.None);
                                    LoadInternetData();
                                }
                            })
                            .Catch(e =>
                            {
                                IAP.Logger.Log(
                                    $"An exception happened while loading from cache : \n{e.Message}\n{e.StackTrace}");
                                _client.DoModuleInitialized(ABTesting.None);
                                LoadInternetData();
                            });
                    }
                    else
                    {
                        IAP.Logger.Log("Backend data not cached on the device.");
                        _client.DoModuleInitialized(ABTesting.None);
                        LoadInternetData();
                    }
                })
                .Catch(e =>
                {
                    IAP.Logger.Log($"An error happened while running IAP flow : \n{e.Message}\n{e.StackTrace}");
                });
        }

        private void LoadInternetData(bool forceRefresh = false)
        {
            IAP.Logger.Log("Download backend iap data from internet");
            // forceRefresh is false on the first call and true on every retry from
            // DoLoadingBackendDataFailed.
            _dataLoader.LoadFromInternet(_client.DPBaseProxy, forceRefresh)
                .Then(result =>
                {
                    // CannotConnect takes the same retry path as an exception from the load.
                    if (result.LoadingError == LoadingError.CannotConnect)
                    {
                        DoLoadingBackendDataFailed(new Exception("Connexion probably timed out."));
                    }
                    else
                    {
                        IAP.Logger.Log("Succeed to connect to the server.");

                        var isDataValid = DataSynchronizer.CheckDataIntegrity(result.BackendData, out string errors);

                        // Invalid data throws here, so it is never synchronized, reported or
                        // cached.
                        if (!isDataValid)
                        {
                            throw new Exception("Data is no valid : " + errors);
                        }
                        
                        // Merges the store's latest ownership and prices before the client sees
                        // the data, so owned items and bundles are already marked.
                        DataSynchronizer.SynchronizeData(_iapBaseConnector.GetMostUpdatedData(), result.BackendData);
                        _client.DoBackendDataDownloaded(result.BackendData);

                        _iapBackendData = result.BackendData;
                        _iapBackendData.BackendVersion = IAP.BackendVersion;
                        // Store setup starts once the downloaded data has been cached, or its caching has failed.
                        _dataLoader.SaveToCache(_iapBackendData)
                            .Then(SetupStore)
                            .Catch(e => SetupStore());
                    }
                })
                .Catch(e => DoLoadingBackendDataFailed(e));
        }

        private void SetupStore()
        {
            IAP.Logger.Log("Setup IAP Base.");
            // On success, the store's own item list is merged over the data again, the client is
            // told, and the data is cached again with its version.
            _iapBaseConnector.Setup(_iapBackendData)
                .Then(data => DataSynchronizer.SynchronizeData(data, _iapBackendData))
                .Then(data => _client.DoIAPBaseSetupSucceeded(_iapBackendData))
                .Then((data) => _iapBackendData.BackendVersion = IAP.BackendVersion)
                .Then(backendVersion => _dataLoader.SaveToCache(_iapBackendData))
                .Catch(exception =>
                {
                    IAP.Logger.Log($"Setup of IAP Base failed. Will retry in {CheckInternetInterval}s");
                    // A failure other than the store's own, such as a cache save throwing, is reported as Unknown.
                    var error = exception is SetupFailedException setupFailed ? setupFailed.Error : InitializeIAPBaseError.Unknown;
                    _client.DoIAPBaseSetupFailed(error);
                    // Retries the whole setup after the interval with the same backend data; there
                    // is no retry limit.
                    _timer.WaitSeconds(CheckInternetInterval, SetupStore);
                });
        }


        private void DoLoadingBackendDataFailed(Exception e)
        {
            IAP.Logger.Log(
                $"An error happened while running IAP flow to load internet data. Will retyr in {CheckInternetInterval}s : \n{e.Message}\n{e.StackTrace}");
            // The client is told about every failed attempt, not just the first.
            _client.DoCannotConnectBackendServer();
            _timer.WaitSeconds(CheckInternetInterval, () => LoadInternetData(true));
        }
    }
}
