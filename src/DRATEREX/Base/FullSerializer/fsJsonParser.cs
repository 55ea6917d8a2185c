/*
 * Reads JSON text into fsData. Dates and numbers stay as written: text stays text, whole numbers
 * become Int64 and the others Double.
 */
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DRATEREX.Base.FullSerializer {
    public static class fsJsonParser {
        /// <summary>
        /// Throws on text that is not one whole JSON value.
        /// </summary>
        public static fsData Parse(string input) {
            // Turns any failure into an exception through AssertSuccessWithoutWarnings.
            fsData data;
            var result = Parse(input, out data);
            result.AssertSuccessWithoutWarnings();
            return data;
        }

        public static fsResult Parse(string input, out fsData data) {
            data = null;
            try {
                // A null input is read as empty text, which holds no JSON value and so fails as
                // bad JSON.
                using (var reader = new JsonTextReader(new StringReader(input ?? string.Empty))) {
                    // Date-like strings stay strings, leaving DateTime parsing to
                    // fsPrimitiveConverter's own rules.
                    reader.DateParseHandling = DateParseHandling.None;
                    reader.FloatParseHandling = FloatParseHandling.Double;
                    var token = JToken.ReadFrom(reader);
                    // ReadFrom stops on the value's last token, so a further successful Read means
                    // extra content: "1 2" fails here.
                    if (reader.Read()) return fsResult.Fail("Text after the JSON value at " + reader.Path);
                    data = FromToken(token);
                    return fsResult.Success;
                }
            } catch (JsonException e) {
                return fsResult.Fail("Bad JSON: " + e.Message);
            }
        }

        private static fsData FromToken(JToken token) {
            switch (token.Type) {
                case JTokenType.Object:
                    var dictionary = fsData.CreateDictionary();
                    foreach (var property in (JObject)token) dictionary.AsDictionary[property.Key] = FromToken(property.Value);
                    return dictionary;
                case JTokenType.Array:
                    var list = fsData.CreateList();
                    foreach (var item in token) list.AsList.Add(FromToken(item));
                    return list;
                case JTokenType.Integer:
                    var value = ((JValue)token).Value;
                    // Json.NET gives a long when the integer fits and a BigInteger otherwise, so
                    // an integer beyond the long range becomes a Double and loses precision.
                    return value is long ? new fsData((long)value) : new fsData((double)token);
                case JTokenType.Float: return new fsData((double)token);
                case JTokenType.Boolean: return new fsData((bool)token);
                case JTokenType.String: return new fsData((string)token);
                case JTokenType.Null: return new fsData();
                // Any other token kind throws, and Parse catches it as a JsonException and returns
                // a failure.
                default: throw new JsonReaderException("Unsupported JSON token " + token.Type);
            }
        }
    }
}
