/*
 * Holds static, process-wide key-value stores, with strings and objects kept apart. They are
 * filled through the two AddRuntimeDataToDictionary overloads. Writing a key that already exists
 * replaces its value.
 */
using System.Collections.Generic;

namespace DRATEREX.Base.Data
{
    public static class DPBaseRuntimeDataConverter
    {
        private static Dictionary<string, string> runtimeDataDictionary = new Dictionary<string, string>();
        private static Dictionary<string, object> runtimeDataOBJDictionary = new Dictionary<string, object>();

        private static Dictionary<string, object> allRuntimeDataDictionary = new Dictionary<string, object>();

        public static void AddRuntimeDataToDictionary(string dataKey, string dataValue)
        {
            // Remove followed by Add overwrites the value; a null key throws.
            if (runtimeDataDictionary.ContainsKey(dataKey))
            {
                runtimeDataDictionary.Remove(dataKey);
                runtimeDataDictionary.Add(dataKey, dataValue);
            }
            else
            {
                runtimeDataDictionary.Add(dataKey, dataValue);
            }
        }

        /// <summary>
        /// The overload follows the argument's compile-time type, so a string-typed value lands in
        /// the string store, not here.
        /// </summary>
        public static void AddRuntimeDataToDictionary(string dataKey, object dataValue)
        {
            if (runtimeDataOBJDictionary.ContainsKey(dataKey))
            {
                runtimeDataOBJDictionary.Remove(dataKey);
                runtimeDataOBJDictionary.Add(dataKey, dataValue);
            }
            else
            {
                runtimeDataOBJDictionary.Add(dataKey, dataValue);
            }
        }
    }
}
