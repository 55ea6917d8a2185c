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
        private static bool isModuleOnScreen = false;
        public static bool SetIsModuleOnScreen { set { isModuleOnScreen = value; } }

        public string GetModuleKey()
        {
            return DPBaseModuleKeys.DPCrosspromotion;
        }
        
        public bool IsModuleOnScreen()
        {
            return isModuleOnScreen;
        }

        public void LoadAndInitializeModule()
        {
            // Skipped while a load is in flight or once CPMain is loaded, so repeated calls start
            // only one load.
            if (!isCPSceneLoading) 
            {
                if (!SceneManager.GetSceneByName("CPMain").isLoaded)
                {
                    new DPBaseTask(CheckIfModuleSceneIsLoaded (), true);
                }
            }
        }

        private IEnumerator CheckIfModuleSceneIsLoaded()
        {
            var loading = SceneManager.LoadSceneAsync("CPMain", LoadSceneMode.Additive);
            // Set after the load is requested and cleared when the operation reports done.
            isCPSceneLoading = true;

            while (!loading.isDone)
            {
                yield return null;
            }

            isCPSceneLoading = false;

        }
    }
}
