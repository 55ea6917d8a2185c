/*
 * Returns, as JSON text, the value stored under one top-level key of a JSON string, or an empty
 * string when that key is absent.
 */
using DRATEREX.Base.FullSerializer;
using UnityEngine;

namespace DRATEREX.Base.ModulesDataServicers
{
    public class DPModulesDataPerser
    {
        public static string GetModuleData(string data, string moduleDataKey)
        {
            string moduleData = string.Empty;
            fsData parsedData = fsJsonParser.Parse(data);
            fsData moduleDataFs;
            parsedData.AsDictionary.TryGetValue(moduleDataKey, out moduleDataFs);
            if (moduleDataFs != null)
            {
                // Turns the nested value back into JSON text.
                moduleData = moduleDataFs.ToString();
            }

            return moduleData;
        }
    }
}
