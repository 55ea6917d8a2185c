using UnityEngine;

namespace DRATEREX.Base.TestMode
{
    /// <summary>
    /// Helper class that helps enable and disable the DPMobileDebugConsole.
    /// </summary>
    public static class DPMobileDebugConsoleController
    {
        public static bool IsDebugEnabled
        {
            get
            {
                return DPMobileDebugConsole.instance != null;
            }
        }

        /// <summary>
        /// Enables the DPMobileDebugConsole by instantiating a new and empty GameObject, attaching the DPMobileDebugConsole onto it and call its Initialize method. <br/>
        /// If <see cref="DPMobileDebugConsole"/> already exist, do nothing.
        /// </summary>
        public static void EnableDebugging()
        {
            if (DPMobileDebugConsole.instance == null)
            {
                GameObject consoleInstantiated = new GameObject(typeof(DPMobileDebugConsole).Name);
                DPMobileDebugConsole console = consoleInstantiated.AddComponent<DPMobileDebugConsole>();
                console.Initialize();
            }
        }

        /// <summary>
        /// Disable the DPMobileDebugConsole if there is an instance, and destroy it including the GameObject it is on. <br/>
        /// Calling this method without a DPMobileDebugConsole instance will result in nothing happening.
        /// </summary>
        public static void DisableDebugging()
        {
            if (DPMobileDebugConsole.instance != null)
            {
                Object.Destroy(DPMobileDebugConsole.instance.gameObject);
            }
        }
    }
}
