// Stand-in for the Flurry analytics plug-in (Prime31's FlurryAnalytics): no events leave the machine; each
// call is written to the engine log as "Flurry <call>: <event> <parameters>".
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31
{
    public static class FlurryAnalytics
    {
        private static void Write(string call, string eventName, Dictionary<string, string> parameters = null, bool timed = false)
        {
            var text = parameters == null ? "" : " " + string.Join(" ", parameters.Select(p => p.Key + "=" + p.Value));
            Debug.Log("Flurry " + call + ": " + eventName + (timed ? " (timed)" : "") + text);
        }

        /// <summary>
        /// This stub only logs the key: no session starts and enableCrashReporting is ignored,
        /// unlike the plug-in, which starts a Flurry session.
        /// </summary>
        public static void startSession(string apiKey, bool enableCrashReporting) => Write("startSession", apiKey);
        public static void setLogEnabled(bool shouldEnable) => Write("setLogEnabled", shouldEnable.ToString());
        public static void logEvent(string eventName) => Write("logEvent", eventName);
        public static void logEvent(string eventName, bool isTimed) => Write("logEvent", eventName, null, isTimed);
        public static void logEvent(string eventName, Dictionary<string, string> parameters) => Write("logEvent", eventName, parameters);
        public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed) => Write("logEvent", eventName, parameters, isTimed);
        public static void endTimedEvent(string eventName) => Write("endTimedEvent", eventName);
        public static void endTimedEvent(string eventName, Dictionary<string, string> parameters) => Write("endTimedEvent", eventName, parameters);
    }
}
