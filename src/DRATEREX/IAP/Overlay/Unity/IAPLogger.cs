/*
 * Writes IAP messages to the Unity console behind a colored class-name tag, but only while
 * enabled; Enabled starts false, so nothing logs until Toggle(true).
 */
using JetBrains.Annotations;
using UnityEngine;

namespace DRATEREX.IAP.Overlay.Unity
{
    [UsedImplicitly]
    public class IAPLogger : ILogger
    {
        private static readonly string LogTag = "<color=lightblue>" + typeof(IAPLogger).Name + "</color>";
        
        public bool Enabled { get; private set; }
        
        public void Toggle(bool enabled)
        {
            Enabled = enabled;
        }
        
        public void Log(string logMessage)
        {
            if (Enabled)
            {
                Debug.Log(LogTag + " : " + logMessage);
            }
        }
    }
}
