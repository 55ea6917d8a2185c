/*
 * Wraps Flurry analytics (with Localytics key lookup) behind static calls, driven by settings read
 * from DPBase's runtime core data. Initialize reads the enable flags, starts each enabled service,
 * and hooks test-mode toggles so Flurry's own logging follows test mode. Every public Flurry
 * method checks both isInitialized and isFlurryEnabled, so calls made before Initialize, or when
 * configuration disables analytics or Flurry, do nothing. Each forwarded call first writes a
 * tagged line through DPLogger.
 */
using System.Collections.Generic;
using UnityEngine;
using DRATEREX.Base.TestMode;
using UnityEngine.SceneManagement;
using Prime31;

namespace DRATEREX.Base
{
    public class DPAnalytics
    {
        /// <summary>
        /// Filled from configuration when the Flurry session starts and stays empty if Flurry is
        /// disabled.
        /// </summary>
        private static string keyFlurry = string.Empty;
        private static bool isFlurryEnabled = false;
        private static bool isLocalyticsEnabled = false;

        /// <summary>
        /// Set only at the end of a successful Initialize, and it is the gate every public event
        /// method checks.
        /// </summary>
        private static bool isInitialized = false;

        /// <summary>
        /// Wraps the class name in a Unity rich-text color tag, giving
        /// "&lt;color=lightblue&gt;DPAnalytics&lt;/color&gt;" as the log tag.
        /// </summary>
        private static readonly string analyticsLogTag = "<color=lightblue>" + typeof(DPAnalytics).Name + "</color>";

        //============================================================
        // INITIALIZE
        //============================================================
        public static void Initialize()
        {
            // When analytics is disabled in configuration, nothing is set and isInitialized stays
            // false, so a later Initialize call checks the configuration again.
            if (!isInitialized && DPBase.Instance.RuntimeCoreData.analyticsInformationData.enabled )
            {
                LogMessage("Initializing");
                //Determine what is enabled
                isFlurryEnabled = DPBase.Instance.RuntimeCoreData.analyticsInformationData.flurryEnabled;
                isLocalyticsEnabled = DPBase.Instance.RuntimeCoreData.analyticsInformationData.localyticsEnabled;
                TryStartFlurrySession();
                TryStartLocalyticsSession();

                // Subscribing before isInitialized is set is still done only once, because a
                // second Initialize call fails the isInitialized check.
                DPBaseTestMode.Instance.OnTestModeToggled += DPBaseTestMode_Instance_OnTestModeToggled;
                // Calls the handler once with the current state, so Flurry logging matches test
                // mode immediately instead of waiting for the first toggle.
                DPBaseTestMode_Instance_OnTestModeToggled(DPBaseTestMode.Instance.IsEnabled);
                isInitialized = true;
            }
        }

        //============================================================
        // HELPERS
        //============================================================
        private static void LogMessage(string message)
        {
            DPLogger.Log(analyticsLogTag, message + "\n");
        }

        /// <summary>
        /// Switches Flurry's internal logging on or off with test mode, but writes a log message
        /// only when it turns on.
        /// </summary>
        private static void DPBaseTestMode_Instance_OnTestModeToggled(bool isEnabled)
        {
            if (isEnabled)
            {
                LogMessage("Enabling analytics to emit logging information.");
            }
            if (isFlurryEnabled)
            {
                FlurryAnalytics.setLogEnabled(isEnabled);
            }
        }
        /// <summary>
        /// Builds "key=value " pairs in dictionary enumeration order, for example {a:1, b:2} gives
        /// "a=1 b=2 " with a trailing space, and null gives an empty string. The result is used
        /// only for the log line.
        /// </summary>
        private static string DictToString(Dictionary<string, string> source)
        {
            string returnResult = string.Empty;
            if (source != null)
            {
                foreach (var element in source)
                {
                    returnResult += element.Key + "=" + element.Value + " ";
                }
            }
            return returnResult;
        }
        //============================================================
        // FLURRY
        //============================================================
        private static void TryStartFlurrySession()
        {
            if (isFlurryEnabled)
            {
                LogMessage("Starting Flurry session.");
                keyFlurry = DetermineFlurryKey();
                FlurryAnalytics.startSession(keyFlurry, false);
            }
            else
            {
                LogMessage("Flurry is disabled.");
            }
        }

        /// <summary>
        /// The log line confirms the lookup without printing the key itself.
        /// </summary>
        private static string DetermineFlurryKey()
        {
            string key = DPBase.Instance.RuntimeCoreData.analyticsInformationData.keyFlurry;
            LogMessage("Determined Flurry key.");
            return key;
        }

        public static void LogEventFlurry(string name)
        {
            if (isInitialized && isFlurryEnabled)
            {
                LogMessage("Logging Flurry event: " + name);
                FlurryAnalytics.logEvent(name);
            }
        }

        /// <summary>
        /// Differs from LogEventFlurry only by passing true to logEvent. StopTimedEventFlurry ends
        /// the event by the same name.
        /// </summary>
        public static void StartTimedEventFlurry(string name)
        {
            if (isInitialized && isFlurryEnabled)
            {

                LogMessage("Starting timed Flurry event: " + name);
                FlurryAnalytics.logEvent(name, true);
            }
        }

        public static void LogEventFlurry(string name, Dictionary<string, string> pars)
        {
            if (isInitialized && isFlurryEnabled)
            {
                string parsString = DictToString(pars);
                LogMessage("Logging Flurry event: " + name + " " + parsString);
                // The original dictionary goes to Flurry unchanged, and the built string is used
                // only for logging.
                FlurryAnalytics.logEvent(name, pars);
            }
        }

        public static void StartTimedEventFlurry(string name, Dictionary<string, string> pars)
        {
            if (isInitialized && isFlurryEnabled)
            {
                string parsString = DictToString(pars);
                LogMessage("Starting timed Flurry event: " + name + " " + parsString);
                FlurryAnalytics.logEvent(name, pars, true);
            }
        }

        public static void StopTimedEventFlurry(string name, Dictionary<string, string> pars = null)
        {
            if (isInitialized && isFlurryEnabled)
            {
                string parsString = DictToString(pars);
                LogMessage("Stopping timed Flurry event: " + name + " " + parsString);
                // A null pars selects the endTimedEvent overload without parameters, while
                // DictToString already handled null for the log line.
                if (pars == null)
                    FlurryAnalytics.endTimedEvent(name);
                else
                    FlurryAnalytics.endTimedEvent(name, pars);
            }
        }

        //============================================================
        // LOCALYTICS
        //============================================================
        private static void TryStartLocalyticsSession()
        {
            if (isLocalyticsEnabled)
            {
                LogMessage("Starting Localytics session.");
                DetermineLocalyticsKey();
            }
            else
            {
                LogMessage("Localytic are disabled.");
            }
        }

        /// <summary>
        /// Reads keyLocalytics from the same configuration object as the Flurry key and logs only
        /// that it was found.
        /// </summary>
        private static string DetermineLocalyticsKey()
        {
            string key = DPBase.Instance.RuntimeCoreData.analyticsInformationData.keyLocalytics;
            LogMessage("Determined Localytics key.");
            return key;
        }
    }
}
