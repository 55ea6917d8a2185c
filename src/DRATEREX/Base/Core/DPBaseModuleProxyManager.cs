/*
 * Creates the module proxies, keeps one proxy per enabled module key, and tracks which modules are
 * still initializing. The constructor subscribes to OnModuleInitializedEvent through the
 * aggregator and builds the proxy list from the runtime core data of DPBase.
 * LoadAndInitializeEnabledModules fills the pending key list and starts each proxy. Each
 * OnModuleInitialized report removes a key, and OnAllModulesInitialized is raised when the list
 * empties or when there were no proxies. Dispose drops the subscription held by the static
 * aggregator.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using DRATEREX.Base.EventAggregator;

namespace DRATEREX.Base.Core
{
    public class DPBaseModuleProxyManager : IDisposable
    {
        #region Public

        public event Action OnAllModulesInitialized;

        public DPBaseModuleProxyManager()
        {
            DPBaseEventAggregator.GetEvent<OnModuleInitializedEvent>().Subscribe(OnModuleInitialized);
            moduleProxies = InstantiateEnabledModuleProxies();
        }

        public void Dispose()
        {
            DPBaseEventAggregator.GetEvent<OnModuleInitializedEvent>().Unsubscribe(OnModuleInitialized);
        }

        #endregion

        #region Instantiation

        /// <summary>
        /// Walks the created proxies from the end, so removing one does not shift the indexes still
        /// to visit. Each enabled key can be claimed once, and a proxy whose key is disabled or
        /// already claimed is dropped. Example: proxies A and B are both keyed iap, with iap
        /// enabled. B, at the higher index, claims iap; A then finds the key gone and is removed.
        /// </summary>
        private List<IDPBaseModuleProxy> InstantiateEnabledModuleProxies()
        {
            List<string> enabledModulesKeys = GetEnabledModulesKeys();
            List<IDPBaseModuleProxy> instantiatedModuleProxies = DPBaseReflectionHelper.CreateInstance<IDPBaseModuleProxy>(typeof(IDPBaseModuleProxy));

            string currentModuleKey = string.Empty;
            for (int i = instantiatedModuleProxies.Count; i-- > 0;)
            {
                currentModuleKey = instantiatedModuleProxies[i].GetModuleKey();
                if (enabledModulesKeys.Contains(currentModuleKey))
                {
                    enabledModulesKeys.Remove(currentModuleKey);
                    LogMessage("Module proxy " + currentModuleKey + " instantiated properly.");
                }
                else
                {
                    instantiatedModuleProxies.Remove(instantiatedModuleProxies[i]);
                    LogMessage("Removing module proxy for " + currentModuleKey + ". Module is disabled or its key duplicated.");
                }
            }

            return instantiatedModuleProxies;
        }

        #endregion

        #region On screen checks

        /// <summary>
        /// Returns false for an empty list and stops at the first proxy that reports being on
        /// screen.
        /// </summary>
        public bool IsAnyModuleOnScreen()
        {
            bool isAnyModuleOnScreen = false;

            for (int i = moduleProxies.Count; i-- > 0;)
            {
                if (moduleProxies[i].IsModuleOnScreen())
                {
                    LogMessage("Module with key " + moduleProxies[i].GetModuleKey() + " is on screen.");
                    isAnyModuleOnScreen = true;
                    break;
                }
            }

            return isAnyModuleOnScreen;
        }

        #endregion

        #region Initialization

        /// <summary>
        /// The pending list is filled before any proxy starts, so a module that reports
        /// initialization while this loop is still running already finds its key in the list.
        /// </summary>
        public void LoadAndInitializeEnabledModules()
        {
            pendingModulesKeys.Clear();
            moduleProxies.ForEach(moduleProxy => pendingModulesKeys.Add(moduleProxy.GetModuleKey()));

            if(moduleProxies.Count > 0)
            {
                foreach (IDPBaseModuleProxy moduleProxy in moduleProxies)
                {
                    LogMessage("Loading a module with key " + moduleProxy.GetModuleKey());
                    moduleProxy.LoadAndInitializeModule();
                }
            }
            else
            {
                LogMessage("Could not find any enabled modules to initialize. Skipping the step. ");
                // With no proxies, no report will ever arrive, so completion is raised here
                // directly.
                if(OnAllModulesInitialized != null)
                {
                    OnAllModulesInitialized();
                }
            }
        }


        /// <summary>
        /// Removing a key that is not pending changes nothing, but an empty list still raises
        /// OnAllModulesInitialized. A report arriving after all modules are done therefore raises
        /// it again.
        /// </summary>
        private void OnModuleInitialized(string moduleKey)
        {
            LogMessage("Loaded and initialized a module with key " + moduleKey);
            pendingModulesKeys.Remove(moduleKey);

            if(pendingModulesKeys.Count > 0)
            {
                LogList("Waiting for following modules.", pendingModulesKeys);
            }
            else
            {
                LogMessage("There are no more pending modules. All modules are initialized.");
                if (OnAllModulesInitialized != null)
                {
                    OnAllModulesInitialized();
                }
            }
        }

        #endregion

        #region Module data reading

        /// <summary>
        /// Keeps the order of GetModuleInformationData and skips repeated keys, so each enabled key
        /// appears once.
        /// </summary>
        private List<string> GetEnabledModulesKeys()
        {
            List<string> enabledModulesKeys = new List<string>();
            List<ModuleInformationData> allModulesData = DPBase.Instance.RuntimeCoreData.GetModuleInformationData();

            for (int i = 0; i < allModulesData.Count; i ++)
            {
                if (allModulesData[i].enabled == true && ! enabledModulesKeys.Contains(allModulesData[i].ModuleKey))
                {
                    enabledModulesKeys.Add(allModulesData[i].ModuleKey);
                }
            }

            return enabledModulesKeys;
        }

        #endregion

        #region Fields

        private List<IDPBaseModuleProxy> moduleProxies;
        /// <summary>
        /// Keys of proxies started by LoadAndInitializeEnabledModules that have not yet reported
        /// back.
        /// </summary>
        private List<string> pendingModulesKeys = new List<string>();

        #endregion

        #region Logging

        private static readonly string loaderLogTag = "<color=orange>" + typeof(DPBaseModuleProxyManager).Name + "</color>";

        private static void LogMessage(string message)
        {
            DPLogger.Log(loaderLogTag, message);
        }

        /// <summary>
        /// Builds the multi-line text only when logging is enabled. Each element goes on its own
        /// line, prefixed with a tab and an arrow.
        /// </summary>
        private static void LogList(string message, List<string> list)
        {
            if (DPLogger.IsEnabled)
            {
                StringBuilder builder = new StringBuilder(message + "\n");
                list.ForEach(element => builder.AppendLine("\t-> " + element));
                LogMessage("" + builder);
            }
        }

        #endregion

    }
}
