// Stand-in for PlayFab.Json (the SDK's JSON wrapper and its JsonObject): hands on to System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace PlayFab.Json
{
    /// <summary>A parsed JSON object; keys keep the order of the text.</summary>
    public class JsonObject : Dictionary<string, object> { }

    /// <summary>A parsed JSON array.</summary>
    public class JsonArray : List<object> { }

    public static class JsonWrapper
    {
        internal static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

        public static string SerializeObject(object obj) => JsonSerializer.Serialize(obj, Options);

        /// <summary>JsonObject (or object) gives JsonObject, JsonArray, string, long, double, bool or null values.</summary>
        public static T DeserializeObject<T>(string json)
        {
            if (typeof(T) != typeof(JsonObject) && typeof(T) != typeof(object))
                return JsonSerializer.Deserialize<T>(json, Options);
            using var doc = JsonDocument.Parse(json);
            return (T)Convert(doc.RootElement);
        }

        static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var obj = new JsonObject();
                    foreach (var p in e.EnumerateObject()) obj[p.Name] = Convert(p.Value);
                    return obj;
                case JsonValueKind.Array:
                    var arr = new JsonArray();
                    foreach (var v in e.EnumerateArray()) arr.Add(Convert(v));
                    return arr;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}

namespace PlayFab.AuthenticationModels
{
    /// <summary>An entity's key (imported by the game, not used).</summary>
    public class EntityKey { }
}
