/*
 * Fetches the remote data payload when asked and hands the response text to subscribers of
 * OnDataFetchComplete. FetchData resets the retry count and calls StartDataRequest, which builds
 * the query URL from the runtime core data and the current language, then waits for the request's
 * done callback. HandleOnDataRequestDone then either completes, schedules another attempt through
 * a coroutine after a fixed wait, or gives up and raises OnDataFetchFailure. The state field
 * drives the IsFetching and IsCompleted checks, and the single instance is created on first use
 * and kept across scene loads.
 */
using System;
using System.Collections;
using System.Text;
using UnityEngine;
using DRATEREX.Base.Language;
using DRATEREX.Base.WWWSupport;

namespace DRATEREX.Base.Core
{
    public class DPBaseDataFetcher : MonoBehaviour
    {
        #region Private

        /// <summary>
        /// Lifecycle of one fetch. None is the default until FetchData runs, and Retrying covers
        /// the wait between a failed request and the next attempt.
        /// </summary>
        private enum DPBaseDataFetcherState
        {
            None,
            Fetching,
            Retrying,
            Failed,
            Completed
        }

        #endregion

        #region Fields

        private static readonly string dataFetcherName = typeof(DPBaseDataFetcher).Name;
        private static DPBaseDataFetcher instance = null;

        private DPBaseDataFetcherState dataFetcherState;

        private const string DataUrlBase = "https://api.sample-studio.example/?";


        /// <summary>
        /// Seconds waited between a failed request and the next attempt.
        /// </summary>
        private const float DataRequestRetryPeriod = 2f;
        /// <summary>
        /// Retries allowed after the first request, so one fetch makes at most seven requests. A
        /// failure retries while the count is 0 to 5, and at 6 the fetch fails.
        /// </summary>
        private const int DataRequestRetryLimit = 6;
        /// <summary>
        /// Reset to zero by FetchData and raised in StartRetryDataRoutine before each retry is
        /// scheduled.
        /// </summary>
        private int dataRequestRetryCount;
        /// <summary>
        /// Kept so that a new FetchData can stop a pending retry wait.
        /// </summary>
        private Coroutine dataRequestRetryRoutine;

        private DPBaseWWWRequest dataRequest;

        #endregion

        #region Public

        /// <summary>
        /// Receives the raw response text of a successful request.
        /// </summary>
        public event Action<string> OnDataFetchComplete;
        public event Action OnDataFetchFailure;

        public static DPBaseDataFetcher Instance
        {
            get
            {
                // Created lazily on first access and marked DontDestroyOnLoad, so the same fetcher
                // survives scene changes.
                if (instance == null)
                {
                    GameObject newGameObject = new GameObject(typeof(DPBaseDataFetcher).Name);
                    instance = newGameObject.AddComponent<DPBaseDataFetcher>();
                    DontDestroyOnLoad(newGameObject);
                }

                return instance;
            }
        }

        #endregion

        #region Assertions

        public bool IsCompleted
        {
            get { return AssertState(DPBaseDataFetcherState.Completed); }
        }

        /// <summary>
        /// The wait between retries counts as fetching, so callers do not start a parallel fetch
        /// during it.
        /// </summary>
        public bool IsFetching
        {
            get { return AssertState(DPBaseDataFetcherState.Fetching) || AssertState(DPBaseDataFetcherState.Retrying); }
        }

        private bool AssertState(DPBaseDataFetcherState state)
        {
            return dataFetcherState == state;
        }

        private bool AssertDataRequestRetryBelowLimit()
        {
            return dataRequestRetryCount < DataRequestRetryLimit;
        }

        #endregion

        #region Public

        /// <summary>
        /// A call is ignored while in the Fetching state unless it is forced. From any other state,
        /// or when forced, a running request or retry wait is stopped and the fetch restarts with
        /// zero retries. Example: called during Retrying, IsFetching is true, so the pending retry
        /// coroutine is stopped and a fresh request starts at once.
        /// </summary>
        public void FetchData(bool isForced = false)
        {
            if( !AssertState(DPBaseDataFetcherState.Fetching) || isForced )
            {
                if(IsFetching)
                {
                    TryStopDataRequest();
                    TryStopRetryDataRoutine();
                }

                dataRequestRetryCount = 0;
                dataFetcherState = DPBaseDataFetcherState.Fetching;
                StartDataRequest();
            }
        }

        #endregion

        #region Request

        private void StartDataRequest()
        {
            string dataUrl = GetDataUrl();
            LogMessage("Starting data fetching from url: " + dataUrl);
            // HandleOnDataRequestDone reads its result from this field, so it always inspects the
            // most recently started request.
            dataRequest = new DPBaseWWWRequest(dataUrl, true);
            dataRequest.OnRequestDone += HandleOnDataRequestDone;
        }

        private void TryStopDataRequest()
        {
            if(dataRequest != null)
            {
                // Detaching before stopping means this fetcher no longer reacts to the stopped
                // request.
                dataRequest.OnRequestDone -= HandleOnDataRequestDone;
                dataRequest.StopRequest();
                dataRequest = null;
            }
        }

        private void HandleOnDataRequestDone()
        {
            // Success needs both completion and no error; anything else counts as a failed
            // attempt.
            bool hasDataFetched = dataRequest.IsCompleted() && !dataRequest.HasError();

            if (hasDataFetched)
            {
                LogMessage("Data fetched!");

                dataFetcherState = DPBaseDataFetcherState.Completed;
                // The state is set to Completed before subscribers run, so IsCompleted is already
                // true inside their handlers.
                string dataFetchedString = dataRequest.RequestWWW.text;

                if (OnDataFetchComplete != null)
                {
                    OnDataFetchComplete(dataFetchedString);
                }
            }
            else if (AssertDataRequestRetryBelowLimit())
            {
                // Below the limit, the failure schedules another attempt instead of being
                // reported; see DataRequestRetryLimit for the count.
                dataFetcherState = DPBaseDataFetcherState.Retrying;
                StartRetryDataRoutine();
            }
            else
            {
                LogMessage("Unable to fetch the data, no more retrying.");
                // Failed is neither Completed nor fetching, so a later FetchData or TryFetchData
                // starts over.
                dataFetcherState = DPBaseDataFetcherState.Failed;
                if(OnDataFetchFailure != null)
                {
                    OnDataFetchFailure();
                }
            }
        }

        private void StartRetryDataRoutine()
        {
            // The count rises here, when the retry is scheduled, so the limit check in
            // HandleOnDataRequestDone sees every scheduled retry.
            dataRequestRetryCount++;
            LogMessage("Retrying... #" + dataRequestRetryCount);
            dataRequestRetryRoutine = StartCoroutine(RetryDataRequest());
        }

        private void TryStopRetryDataRoutine()
        {
            if(dataRequestRetryRoutine != null)
            {
                StopCoroutine(dataRequestRetryRoutine);
                dataRequestRetryRoutine = null;
            }
        }

        /// <summary>
        /// Waits DataRequestRetryPeriod seconds, then issues a fresh request. The state stays
        /// Retrying until that request reports.
        /// </summary>
        private IEnumerator RetryDataRequest()
        {
            yield return new WaitForSeconds(DataRequestRetryPeriod);

            StartDataRequest();
        }

        #endregion

        #region Data URL Combining

        /// <summary>
        /// Builds the query string, then lowercases all of it, module arguments included, before
        /// escaping it. Example: bundle identifier Com.Game.App, platform Android and language
        /// English give
        /// bundle-identifier=com.game.app&amp;release-platform=android&amp;language=english,
        /// followed by the module parameters.
        /// </summary>
        private string GetDataUrl()
        {
            StringBuilder builder = new StringBuilder(DataUrlBase);

            BuildInformationData buildInformationData = DPBase.Instance.RuntimeCoreData.buildInformationData;

            // Default url for whole data:
            builder.Append("bundle-identifier=");
            builder.Append(buildInformationData.bundleIdentifier);
            builder.Append("&release-platform=");
            builder.Append(buildInformationData.platform);
            builder.Append("&language=");
            builder.Append(DPBaseLanguageManager.Instance.Language.ToString());

            builder.Append(GetModulesUrl());

            // Lowercasing comes before escaping, so values that differ only by case produce the
            // same URL.
            return Uri.EscapeUriString(builder.ToString().ToLowerInvariant());
        }

        /// <summary>
        /// Only the cross-promotion, IAP and interstitial sections add parameters. The ads section
        /// of the runtime core data is not part of the URL.
        /// </summary>
        private string GetModulesUrl()
        {
            StringBuilder builder = new StringBuilder();
            DPBaseRuntimeCoreData runtimeCoreData = DPBase.Instance.RuntimeCoreData;

            builder.Append(GetModuleUrlParamsIfEnabled("crosspromotion", runtimeCoreData.crossPromotionInformationData));
            builder.Append(GetModuleUrlParamsIfEnabled("iap", runtimeCoreData.iapInformationData));
            builder.Append(GetModuleUrlParamsIfEnabled("interstitial", runtimeCoreData.interstitialInformationData));

            return builder.ToString();
        }

        /// <summary>
        /// Returns an empty string for a disabled module. Example: module part iap, API version 2
        /// and arguments a, empty, b give &amp;iap-api-version=2&amp;iap-arg=a&amp;iap-arg=b; null
        /// or empty arguments are skipped.
        /// </summary>
        private string GetModuleUrlParamsIfEnabled(string moduleUrlPart, ModuleInformationData moduleInformationData)
        {
            StringBuilder builder = new StringBuilder();

            if (moduleInformationData.enabled)
            {
                builder.Append("&");
                builder.Append(moduleUrlPart);
                builder.Append("-api-version=");
                builder.Append(moduleInformationData.apiVersion);

                if (moduleInformationData.dataFetchingArguments != null)
                {
                    foreach (string dataFetchingArg in moduleInformationData.dataFetchingArguments)
                    {
                        if (!string.IsNullOrEmpty(dataFetchingArg))
                        {
                            builder.Append("&");
                            builder.Append(moduleUrlPart);
                            builder.Append("-arg=");
                            builder.Append(dataFetchingArg);
                        }
                    }
                }
            }

            return builder.ToString();
        }

        #endregion

        #region Logging

        /// <summary>
        /// Logs under the class name wrapped in rich-text color markup.
        /// </summary>
        private static void LogMessage(string message)
        {
            DPLogger.Log("<color=red>" + dataFetcherName + "</color>", message);
        }

        #endregion 
    }
}
