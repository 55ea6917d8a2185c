/*
 * Starts the additive load of the CPMain scene once, through a DPBaseTask running a coroutine, and
 * reports whether an overlay module is on screen through a static flag that the modules set.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using DRATEREX.Base;

namespace DRATEREX.CrossPromotion
{ 

    public class CPLoader : IDPBaseModuleProxy
    {
        private bool isCPSceneLoading = false;
        private bool isCPSceneloaded = false;
        private static bool setIsModuleOnScreen = false;
        public static bool SetIsModuleOnScreen { set { setIsModuleOnScreen = value; } }

        public string GetModuleKey()
        {
            return "DPCrosspromotion";
        }
        
        public bool IsModuleOnScreen()
        {
            return setIsModuleOnScreen;
        }

        public void LoadAndInitializeModule()
        {
            // Skipped while a load is in flight or once CPMain is loaded, so repeated calls start
            // only one load.
            if (!isCPSceneLoading) 
            {
                if (!SceneManager.GetSceneByName("CPMain").isLoaded)
                {
                    DPBaseTask t = new DPBaseTask(CheckIfModuleSceneIsLoaded (), true);
                }
            }
        }

        private IEnumerator CheckIfModuleSceneIsLoaded()
        {
            var async = SceneManager.LoadSceneAsync("CPMain", LoadSceneMode.Additive);
            // Set after the load is requested and cleared when the operation reports done.
            isCPSceneLoading = true;

            while (!async.isDone)
            {
                yield return null;
            }

            isCPSceneLoading = false;

        }
    }
}
