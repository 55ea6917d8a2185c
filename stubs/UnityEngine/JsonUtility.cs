// Stand-in for the Unity engine's JsonUtility: an object's public fields to and from JSON text, handed on
// to System.Text.Json. Fields the text does not hold keep the values the type's constructor gives them.
using System.Text.Json;

namespace UnityEngine
{
    public static partial class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options);
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }
}
