/*
 * Loads store data either from a JSON file under the app's persistent data path or from the data
 * fetched by the module proxy, and writes that data back to the file. Cache reads and writes run
 * through ThreadPromise wrappers, and the worker sets Result on the promise field. The network
 * path resolves a plain promise with the parsed data, or with CannotConnect on failure or after a
 * six-second timeout, and rejects it when parsing fails. Parsed network data stays in _iapData, so
 * later calls without forceRefresh resolve at once.
 */
using DRATEREX.Base;
using DRATEREX.IAP.Overlay.Data;
using DRATEREX.IAP.Promises;
using JetBrains.Annotations;
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Promise = DRATEREX.IAP.Promises.Promise;

namespace DRATEREX.IAP.Overlay.Unity
{
    [UsedImplicitly]
    public class IAPDataLoader : IIAPDataLoader
    {
        /// <summary>
        /// Seconds TimeOutCoroutine waits before the network load is resolved as CannotConnect.
        /// </summary>
        private const float TimeOutDuration = 6;
        private DPBaseTask _timeOutTask;
        /// <summary>
        /// Last data parsed from the proxy, reused by LoadFromInternet unless forceRefresh is set.
        /// </summary>
        private IAPBackendData _iapData;

        private const string JSONInternalLocation = "DPIAP/cachedBackendData.json";
        private readonly string _cacheLocation;
        /// <summary>
        /// Kept in a field because LoadCachedData reports through its Result; each LoadFromCache
        /// call replaces it.
        /// </summary>
        private ThreadPromise<BackendDataLoadingResult> _cacheLoadPromise;

        /// <summary>
        /// Replaced on every LoadFromInternet call, so a pending fetch or timeout resolves the
        /// newest promise, not one an earlier caller holds.
        /// </summary>
        private Promise<BackendDataLoadingResult> _internetLoadPromise;
        private ThreadPromise _saveCachePromise;

        /// <summary>
        /// True while a proxy fetch is pending; both the success and failure handlers clear it.
        /// </summary>
        private bool _requestingDataFetch;

        public IAPDataLoader()
        {
            // For example, a persistent path P gives P/DPIAP/cachedBackendData.json.
            _cacheLocation = Path.Combine(Application.persistentDataPath, JSONInternalLocation);
        }

        public bool HasDataCached
        {
            get
            {
                // Only checks that the file exists; the version is checked later in
                // LoadCachedData.
                var isCached = File.Exists(_cacheLocation);
                if (!isCached)
                {
                    Logger.Log("No cache at " + _cacheLocation);
                }

                return isCached;
            }
        }

        public IPromise<BackendDataLoadingResult> LoadFromCache()
        {
            // The worker runs LoadCachedData, which reports every outcome through Result instead
            // of rejecting, so callers must inspect the LoadingError.
            _cacheLoadPromise = new ThreadPromise<BackendDataLoadingResult>(LoadCachedData);

            return _cacheLoadPromise;
        }

        private void LoadCachedData()
        {
            try
            {
                string jsonData = File.ReadAllText(_cacheLocation);
                Logger.Log("Cached data loaded from " + _cacheLocation + " : \n" + jsonData);

                // The version is read before full conversion, so a file from another data version
                // comes back as DifferentCacheVersion instead of being parsed.
                if (IsOutdatedVersion(jsonData))
                {
                    _cacheLoadPromise.Result = new BackendDataLoadingResult(null, LoadingError.DifferentCacheVersion);
                    return;
                }

                IAPBackendData iapData = IAPSerializer.ConvertToIAPData(jsonData);
                _cacheLoadPromise.Result = new BackendDataLoadingResult(iapData, LoadingError.None);
            }
            catch (Exception e)
            {
                Logger.Log(e + "\n" + e.StackTrace);
                // Any read or parse failure, including a missing file, becomes a CacheError result
                // with null data.
                _cacheLoadPromise.Result = new BackendDataLoadingResult(null, LoadingError.CacheError);
            }
        }

        private bool IsOutdatedVersion(string jsonData)
        {
            var version = IAPSerializer.GetBackendVersion(jsonData);
            // Only version 1 counts as current, and SaveToCache stamps that same value.
            var isUpToDate = version == IAP.BackendVersion;

            return !isUpToDate;
        }

        public IPromise SaveToCache(IAPBackendData data)
        {
            // Stamps the version IsOutdatedVersion expects, changing the caller's object before
            // the write.
            data.BackendVersion = IAP.BackendVersion;
            _saveCachePromise = new ThreadPromise(() => SaveToCacheAction(data));

            return _saveCachePromise;
        }

        private void SaveToCacheAction(IAPBackendData data)
        {
            try
            {
                string jsonToWrite = IAPSerializer.ConvertToJson(data);
                var directoryName = Path.GetDirectoryName(_cacheLocation);
                // Creates the DPIAP folder on the first save, because WriteAllText fails when the
                // directory is missing.
                Directory.CreateDirectory(directoryName);
                File.WriteAllText(_cacheLocation, jsonToWrite);
            }
            catch (Exception e)
            {
                Logger.Log("Saving cache failed : " + e + "\n" + e.StackTrace);
                // Rethrown after logging, so the exception leaves the action instead of being
                // swallowed here.
                throw;
            }
        }

        public IPromise<BackendDataLoadingResult> LoadFromInternet(IDPBaseProxy moduleProxy, bool forceRefresh = false)
        {
            _internetLoadPromise = new Promise<BackendDataLoadingResult>();

            // Served from memory once data is parsed; _timeOutTask already exists here because
            // _iapData is set only after a fetch that started one.
            if (_iapData != null && forceRefresh==false)
            {
                DoSucceedLoadingFromInternet();
            }
            else
            {
                // A timer from an earlier call is stopped, so only one timeout runs and it belongs
                // to the new promise.
                if (_timeOutTask != null)
                {
                    _timeOutTask.Stop();
                }

                _timeOutTask = new DPBaseTask(TimeOutCoroutine(), autoStart: true);
                // A call made while a fetch is pending only restarts the timeout; the pending
                // response will resolve the new promise.
                if (!_requestingDataFetch)
                {
                    Logger.Log("Requesting from " + typeof(DPBaseProxy) + " data fetched from DPBase");
                    // Set before asking: an already settled fetch runs its handler, which clears it, at once.
                    _requestingDataFetch = true;
                    moduleProxy.GetFetchedData()
                        .Then(data => HandleDataFetchingSucceed(data))
                        .Catch(e => HandleDataFetchingFailed());
                }
            }

            return _internetLoadPromise;
        }

        private IEnumerator TimeOutCoroutine()
        {
            yield return new WaitForSeconds(TimeOutDuration);

            // After six seconds without an answer, the load is treated as a failed connection.
            DoTimedOut();
        }

        private void DoTimedOut()
        {
            DoFailedConnect();
        }

        private void HandleDataFetchingSucceed(string data)
        {
            _requestingDataFetch = false;

            try
            {
                _iapData = IAPSerializer.ConvertToIAPData(data);
            }
            catch (Exception e)
            {
                // A payload that can't be parsed rejects the promise, unlike connection failures,
                // which resolve with CannotConnect.
                _internetLoadPromise.Reject(e);
                return;
            }

            DoSucceedLoadingFromInternet();
        }

        private void HandleDataFetchingFailed()
        {
            _requestingDataFetch = false;
            DoFailedConnect();
        }

        private void DoFailedConnect()
        {
            _timeOutTask.Stop();
            // Resolved rather than rejected, so callers get a CannotConnect result with null data.
            _internetLoadPromise.Resolve(new BackendDataLoadingResult(null, LoadingError.CannotConnect));
        }

        private void DoSucceedLoadingFromInternet()
        {
            _timeOutTask.Stop();
            _internetLoadPromise.Resolve(new BackendDataLoadingResult(_iapData, LoadingError.None));
        }
    }
}
