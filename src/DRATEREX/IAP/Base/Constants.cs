/*
 * Holds a log prefix string shared only within this assembly.
 */
namespace DRATEREX.IAP.Base
{
    internal class Constants
    {
        internal const string LOG_PREFIX = "[ACTk] ";
    }
}
