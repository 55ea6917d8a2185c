/*
 * Writes log and error messages through Unity's logger, tagged with the DPStarter class name in
 * magenta rich-text color.
 */
using UnityEngine;

namespace DRATEREX.Starter2.Core
{
    public class DPStarterLogHelper
    {
        private static readonly string LogTag = $"<color=magenta>{nameof(DPStarter)}</color>";

        public static void Log(object message)
        {
            Debug.logger.Log(LogTag, message);
        }

        public static void LogError(object message)
        {
            Debug.logger.LogError(LogTag, message);
        }
    }
}
