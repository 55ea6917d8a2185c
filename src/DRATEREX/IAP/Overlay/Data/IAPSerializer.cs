/*
 * Turns the overlay's backend data into JSON and back with the full serializer; a text that is no
 * such data (an empty one included) throws.
 */
using DRATEREX.Base.FullSerializer;

namespace DRATEREX.IAP.Overlay.Data
{
    public static class IAPSerializer
    {
        public static IAPBackendData ConvertToIAPData(string json)
        {
            object data = null;
            new fsSerializer().TryDeserialize(fsJsonParser.Parse(json), typeof(IAPBackendData), ref data).AssertSuccessWithoutWarnings();
            return (IAPBackendData)data;
        }

        public static string ConvertToJson(IAPBackendData data)
        {
            new fsSerializer().TrySerialize(typeof(IAPBackendData), data, out fsData json).AssertSuccessWithoutWarnings();
            return fsJsonPrinter.PrettyJson(json);
        }

        /// <summary>The version ConvertToJson wrote; 0 when there is none.</summary>
        public static int GetBackendVersion(string json)
        {
            fsData version = null;
            fsJsonParser.Parse(json).AsDictionary.TryGetValue(nameof(IAPBackendData.BackendVersion), out version);
            return version != null && version.Type == fsDataType.Int64 ? (int)version.AsInt64 : 0;
        }
    }
}
