/*
 * Turns the mobile debug console on or off by creating a GameObject that hosts it or destroying
 * that host. The console's static instance tells whether one already exists, so enabling twice
 * creates only one console.
 */
using UnityEngine;
using ObbetorDebugConsole = DRATEREX.Base.TestMode.DPMobileDebugConsole;


public static class ObbetorDebug{

    public static bool IsDebugEnabled{
        get { return ObbetorDebugConsole.instance != null; }
    }

    public static void EnableDebugging(){
        if (ObbetorDebugConsole.instance == null)
        {
            GameObject go = new GameObject("ObbetorDebugConsole");
            go.AddComponent<ObbetorDebugConsole>().Initialize();
        }
    }

    public static void DisableDebugging(){
        if (ObbetorDebugConsole.instance != null)
        {
            Object.Destroy(ObbetorDebugConsole.instance.gameObject);
        }
    }
}
