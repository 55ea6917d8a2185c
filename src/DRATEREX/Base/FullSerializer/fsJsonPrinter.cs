/*
 * Writes fsData as JSON text, indented or compact.
 */
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DRATEREX.Base.FullSerializer {
    public static class fsJsonPrinter {
        public static string PrettyJson(fsData data) {
            // Both methods build a Json.NET token tree and let Json.NET format the text.
            return ToToken(data).ToString(Formatting.Indented);
        }

        public static string CompressedJson(fsData data) {
            return ToToken(data).ToString(Formatting.None);
        }

        private static JToken ToToken(fsData data) {
            switch (data.Type) {
                case fsDataType.Object:
                    var obj = new JObject();
                    // Keys are added in the dictionary's enumeration order; they are unique, so
                    // JObject.Add does not meet a duplicate.
                    foreach (var entry in data.AsDictionary) obj.Add(entry.Key, ToToken(entry.Value));
                    return obj;
                case fsDataType.Array: return new JArray(data.AsList.Select(ToToken));
                case fsDataType.Double: return new JValue(data.AsDouble);
                case fsDataType.Int64: return new JValue(data.AsInt64);
                case fsDataType.Boolean: return new JValue(data.AsBool);
                case fsDataType.String: return new JValue(data.AsString);
                // Null data, and any tag not listed above, prints as null.
                default: return JValue.CreateNull();
            }
        }
    }
}
