/*
 * Turns JSON text into plain .NET objects by parsing it with System.Text.Json and walking the
 * element tree recursively. Deserialize parses the whole text and ToObject maps each element kind
 * to a dictionary, list or scalar.
 */
using System.Collections.Generic;
using System.Text.Json;

namespace Dordevel.IDChecker
{
    public static class Json
    {
        /// <summary>
        /// JSON text to Dictionary&lt;string, object&gt;, List&lt;object&gt;, string, long, double,
        /// bool or null; null for text that is not JSON.
        /// </summary>
        public static object Deserialize(string json)
        {
            try
            {
                // ToObject copies every value out, so nothing refers to the document after it is
                // disposed.
                using (var document = JsonDocument.Parse(json))
                    return ToObject(document.RootElement);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object ToObject(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, object>();
                    // On a duplicate key, the later property overwrites the earlier one.
                    foreach (var property in element.EnumerateObject())
                        dict[property.Name] = ToObject(property.Value);
                    return dict;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (var item in element.EnumerateArray())
                        list.Add(ToObject(item));
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long number;
                    // A number that fits a long comes back as long, otherwise as double: 3 gives
                    // 3L, 3.5 and 1e20 give doubles.
                    return element.TryGetInt64(out number) ? number : (object)element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                // The JSON null kind lands here and maps to null.
                default:
                    return null;
            }
        }
    }
}
