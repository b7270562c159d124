// Stand-in for MiniJSON: Serialize/Deserialize with MiniJSON's shapes (Dictionary<string,object>, List<object>,
// long, double, string, bool, null), the parsing handed to System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null)
            {
                return null;
            }
            try
            {
                using (var document = JsonDocument.Parse(json))
                {
                    return Convert(document.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object Convert(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (var p in e.EnumerateObject())
                    {
                        dict[p.Name] = Convert(p.Value);
                    }
                    return dict;
                case JsonValueKind.Array:
                    return e.EnumerateArray().Select(Convert).ToList();
                case JsonValueKind.String:
                    return e.GetString();
                case JsonValueKind.Number:
                    long l;
                    return e.TryGetInt64(out l) ? (object)l : e.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        public static string Serialize(object obj)
        {
            return JsonSerializer.Serialize(Plain(obj));
        }

        /// <summary>Turns dictionaries, lists and other values into what System.Text.Json writes as MiniJSON would.</summary>
        private static object Plain(object obj)
        {
            if (obj == null || obj is string || obj is bool)
            {
                return obj;
            }
            var dict = obj as IDictionary;
            if (dict != null)
            {
                var result = new Dictionary<string, object>();
                foreach (DictionaryEntry entry in dict)
                {
                    result[entry.Key.ToString()] = Plain(entry.Value);
                }
                return result;
            }
            // Any enumerable becomes an array in this stub, while MiniJSON makes arrays only from
            // lists and writes other values as strings.
            var list = obj as IEnumerable;
            if (list != null)
            {
                return list.Cast<object>().Select(Plain).ToList();
            }
            // Enums are written as numbers here, unlike MiniJSON, which writes an enum's name as a
            // string.
            if (obj is char || obj is System.Enum)
            {
                return obj is char ? obj.ToString() : (object)System.Convert.ToInt64(obj, CultureInfo.InvariantCulture);
            }
            if (obj is float || obj is double || obj is decimal)
            {
                return System.Convert.ToDouble(obj, CultureInfo.InvariantCulture);
            }
            if (obj.GetType().IsPrimitive)
            {
                return System.Convert.ToInt64(obj, CultureInfo.InvariantCulture);
            }
            return obj.ToString();
        }
    }
}
