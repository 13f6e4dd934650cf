/*
 * JSON helpers with shared defaults: camel-case names and keys, enums as camel-case strings, null
 * values omitted, compact output.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Browser.Shared.Json
{
    public static class MessageJson
    {
        /// <summary>
        /// Each read builds a new instance, so changing a returned options object does not affect
        /// later calls.
        /// </summary>
        public static JsonSerializerOptions JsonSerializerOptions => new JsonSerializerOptions()
        {
            IgnoreNullValues = true,
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            DictionaryKeyPolicy = JsonNamingPolicy.CamelCase,
            WriteIndented = false,
            Converters =
            {
                new JsonStringEnumConverter(JsonNamingPolicy.CamelCase)
            }
        };

        /// <summary>
        /// The shared defaults are used only when options is null; otherwise the caller's options
        /// replace them entirely.
        /// </summary>
        public static string Serialize(this object obj, JsonSerializerOptions options = null)
        {
            return JsonSerializer.Serialize(obj, options ?? JsonSerializerOptions);
        }

        public static T Deserialize<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, JsonSerializerOptions);
        }

        /// <summary>
        /// Extension form of Deserialize, for example json.To&lt;JsMessage&gt;().
        /// </summary>
        public static T To<T>(this string message)
        {
            return Deserialize<T>(message);
        }
    }
}
