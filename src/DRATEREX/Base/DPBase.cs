/*
 * Singleton entry point that wires the services together and runs the startup sequence. Initialize
 * hooks the test mode, loads runtime core data, creates the module proxy manager and subscribes to
 * the data fetcher and the refetch event. After a caller runs LaunchUtilitiesAndModules, analytics
 * starts, the base language loads and then the modules load. Once every module has reported, the
 * remote data is fetched and its JSON is handed to the modules data services, which publish
 * per-module events. Fetch failures are republished as OnDataFetchFailureEvent.
 */
using System;
using UnityEngine;
using DRATEREX.Base.Core;
using DRATEREX.Base.Data;
using DRATEREX.Base.EventAggregator;
using DRATEREX.Base.ModulesDataServicers;
using DRATEREX.Base.TestMode;
using DRATEREX.Base.Language;

namespace DRATEREX.Base
{
    public class DPBase : MonoBehaviour
    {
        #region Properties

        public DPBaseRuntimeCoreData RuntimeCoreData { get { return runtimeCoreData; } }

        #endregion

        #region Public

        public event Action OnUtilitiesAndModulesLaunched;

        /// <summary>
        /// Gets the singleton instance of the <see cref="DPBase"/>.
        /// </summary>
        public static DPBase Instance
        {
            get
            {
                // The instance is assigned before Initialize runs. Code inside Initialize that
                // reads DPBase.Instance, such as the proxy manager reading RuntimeCoreData,
                // therefore gets this object instead of creating another.
                if (instance == null)
                {
                    GameObject newGameObject = new GameObject(baseName);
                    instance = newGameObject.AddComponent<DPBase>();
                    instance.Initialize();
                    DontDestroyOnLoad(newGameObject);
                }

                return instance;
            }
        }

        /// <summary>
        /// Gets whether any module is currently on screen.
        /// </summary>
        public static bool IsOnScreen
        {
            get
            {
                // Reads only an existing instance; with none created it returns false rather than
                // building one.
                bool isOnScreen = false;
                if (instance != null)
                {
                    isOnScreen = instance.moduleProxyManager.IsAnyModuleOnScreen();
                }
                return isOnScreen;
            }
        }

        #endregion

        #region Private

        private static readonly string baseName = typeof(DPBase).Name;
        private static DPBase instance = null;

        private DPBaseData baseData;
        private DPBaseRuntimeCoreData runtimeCoreData;
        private string dataFetcherJSON;
        private DPModulesDataServices modulesDataServices;
        private DPBaseModuleProxyManager moduleProxyManager;

        private void Initialize()
        {
            LogMessage("Initializing!");

            // Subscribed before the test mode initializes, because its Initialize raises the
            // toggle event at the end and this handler must receive that first value.
            DPBaseTestMode.Instance.OnTestModeToggled += HandleOnTestModeToggled;
            DPBaseTestMode.Instance.Initialize();

            baseData = new DPBaseData();
            // Must be set before the proxy manager is created, since its constructor reads the
            // enabled modules from RuntimeCoreData.
            runtimeCoreData = baseData.GetRuntimeCoreData();
            modulesDataServices = new DPModulesDataServices();

            moduleProxyManager = new DPBaseModuleProxyManager();
            moduleProxyManager.OnAllModulesInitialized += HandleOnAllModulesInitialized;

            DPBaseDataFetcher.Instance.OnDataFetchComplete += HandleOnDataFetchComplete;
            DPBaseDataFetcher.Instance.OnDataFetchFailure += HandleOnDataFetchFailure;

            DPBaseEventAggregator.GetEvent<OnDataReFetchRequestedEvent>().Subscribe(HandleOnDataReFetchRequested);

            LogMessage("Initialization complete.");
        }

        /// <summary>
        /// The logger is enabled before the enabled message and disabled after the disabling
        /// message, so both lines get logged. The published value is the test mode's IsEnabled,
        /// which also needs permission, not the raw toggle passed in.
        /// </summary>
        private void HandleOnTestModeToggled(bool isEnabled)
        {
            if (isEnabled)
            {
                DPLogger.Enabled(true);
                DPMobileDebugConsoleController.EnableDebugging();
                LogMessage("Test mode is enabled.");
            }
            else
            {
                LogMessage("Disabling test mode.");
                DPLogger.Enabled(false);
                DPMobileDebugConsoleController.DisableDebugging();
            }

            DPBaseEventAggregator.GetEvent<OnTestModeToggledEvent>().Publish(DPBaseTestMode.Instance.IsEnabled);
        }

        private void OnDestroy()
        {
            if(moduleProxyManager != null)
            {
                // Drops the manager's subscription in the static aggregator, which would otherwise
                // outlive this object.
                moduleProxyManager.Dispose();
            }

            // Clearing the static reference lets the next Instance access build a new base.
            instance = null;
        }

        private void HandleOnDataFetchFailure()
        {
            LogMessage("Announcing the data fetch failure.");
            DPBaseEventAggregator.GetEvent<OnDataFetchFailureEvent>().Publish();
        }

        #endregion

        #region Callbacks

        /// <summary>
        /// Module loading waits for the callback of the base language load.
        /// </summary>
        public void LaunchUtilitiesAndModules()
        {
            LogMessage("Launching utilities and modules.");

            DPAnalytics.Initialize();

            DPBaseLanguageManager.Instance.LoadModuleLanguage(nameof(DPBase), delegate {
                LogMessage("Loading enabled modules.");
                moduleProxyManager.LoadAndInitializeEnabledModules();
            });
        }

        /// <summary>
        /// The launched event is raised right after the fetch is started, not after the data
        /// arrives.
        /// </summary>
        private void HandleOnAllModulesInitialized()
        {
            TryFetchData();

            RaiseOnUtilitiesAndModulesLaunched();
        }

        private void HandleOnDataReFetchRequested()
        {
            LogMessage("Refetch data request received.");
            FetchData(isForced: true);
        }

        private void TryFetchData()
        {
            LogMessage("Trying to fetch the data.");
            // Starts a fetch only from the None or Failed states; Completed, Fetching and Retrying
            // are all skipped.
            if ( !DPBaseDataFetcher.Instance.IsCompleted && !DPBaseDataFetcher.Instance.IsFetching)
            {
                FetchData();
            }
            else
            {
                LogMessage("Data is already present or is being fetched now.");
            }
        }

        private void FetchData(bool isForced = false)
        {
            LogMessage("Starting the data fetch.");
            // Listeners are told a fetch is starting before the fetcher begins its request.
            DPBaseEventAggregator.GetEvent<OnDataFetchStartedEvent>().Publish();
            DPBaseDataFetcher.Instance.FetchData();
        }

        private void RaiseOnUtilitiesAndModulesLaunched()
        {
            LogMessage("Utilities and modules launched.");
            if(OnUtilitiesAndModulesLaunched != null)
            {
                // The event is passed by reference and may be changed by CleanAction, so it is
                // checked for null again before being invoked.
                DPBaseActionCleaner.CleanAction(ref OnUtilitiesAndModulesLaunched);
                if(OnUtilitiesAndModulesLaunched != null)
                {
                    OnUtilitiesAndModulesLaunched();
                }
            }
        }

        private void HandleOnDataFetchComplete(string dataString)
        {
            dataFetcherJSON = dataString;
            LogMessage("Fetching the data complete.\n" + dataString);
            // The stored JSON is split into per-module data and published.
            modulesDataServices.GetModulesDataAndSendToModule(dataFetcherJSON);
        }

        #endregion

        #region Logging

        private static void LogMessage(string message)
        {
            DPLogger.Log("<color=orange>" + baseName + "</color>", message);
        }

        #endregion
    }
}
