// Stand-in for VIDE's MiniJSON (MiniJSON_VIDE.DiagJson): parses and writes JSON by handing on to
// System.Text.Json. Objects come back as Dictionary<string, object>, arrays as List<object>, whole
// numbers as long, other numbers as double.
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace MiniJSON_VIDE
{
    public static class DiagJson
    {
        private static readonly JsonSerializerOptions writeOptions = new JsonSerializerOptions
        {
            // Keeps non-ASCII dialogue text readable in the files instead of \u escapes.
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };

        /// <summary>Returns null for text that is not JSON, as MiniJSON does.</summary>
        public static object Deserialize(string json)
        {
            if (json == null) { return null; }
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json))
                {
                    return FromElement(doc.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public static string Serialize(object obj)
        {
            return JsonSerializer.Serialize(obj, writeOptions);
        }

        private static object FromElement(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> dict = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) { dict[p.Name] = FromElement(p.Value); }
                    return dict;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in e.EnumerateArray()) { list.Add(FromElement(item)); }
                    return list;
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    if (e.TryGetInt64(out l)) { return l; }
                    return e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }
    }
}
