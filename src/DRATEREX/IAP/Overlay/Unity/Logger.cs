/*
 * The Unity side's log calls, written to the module's logger (IAP.Logger).
 */
namespace DRATEREX.IAP.Overlay.Unity
{
    internal static class Logger
    {
        public static void Log(string message) => IAP.Logger.Log(message);
    }
}
