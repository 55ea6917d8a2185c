/*
 * Loads the runtime core data from the DPBaseRuntimeData text asset in Resources and deserializes
 * it with FullSerializer. GetRuntimeCoreData starts from a default DPBaseRuntimeCoreData. When the
 * asset exists, it parses the JSON, takes the runtimeCoreData entry of the top-level object and
 * deserializes that entry into the default object by reference. Without the asset, the defaults
 * are returned.
 */
using System.Collections.Generic;
using UnityEngine;
using DRATEREX.Base.FullSerializer;

namespace DRATEREX.Base.Data
{
    public class DPBaseData
    {
        private fsData runtimeData;

        private TextAsset jsonDataFile;
        private string fullSerializerJson;

        private fsSerializer fullSerializerSerializer = new fsSerializer();

        private Dictionary<string, fsData> allRuntimeDataDictionary = new Dictionary<string, fsData>();

        public DPBaseRuntimeCoreData GetRuntimeCoreData()
        {
            DPBaseRuntimeCoreData runtimeCoreData = new DPBaseRuntimeCoreData();

            jsonDataFile = Resources.Load("DPBaseRuntimeData") as TextAsset;
            if (jsonDataFile != null)
            {
                fullSerializerJson = jsonDataFile.text;
                runtimeData = fsJsonParser.Parse(fullSerializerJson);
                allRuntimeDataDictionary = runtimeData.AsDictionary;

                fsData runtimeCoreDataAsFsData = null;
                allRuntimeDataDictionary.TryGetValue("runtimeCoreData", out runtimeCoreDataAsFsData);
                fullSerializerSerializer.TryDeserialize(runtimeCoreDataAsFsData, ref runtimeCoreData);
            }

            return runtimeCoreData;
        }
    }
}
