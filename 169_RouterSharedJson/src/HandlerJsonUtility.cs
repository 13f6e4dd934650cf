/*
 * Serializes objects to JSON with one set of settings: camelCase property and dictionary keys,
 * null properties left out, and enums written as camelCase strings.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Router.Shared.Json
{
    public static class HandlerJsonUtility
    {
        /// <summary>
        /// Each read builds a fresh options instance, so a caller that changes it, as
        /// SerializeToString does, leaves other calls unaffected.
        /// </summary>
        public static JsonSerializerOptions JsonSerializerOptions => new JsonSerializerOptions()
        {
            IgnoreNullValues = true,
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            DictionaryKeyPolicy = JsonNamingPolicy.CamelCase,
            Converters = { new JsonStringEnumConverter(namingPolicy: JsonNamingPolicy.CamelCase) }
        };
        public static string Serialize(object obj)
        {
            return JsonSerializer.Serialize(obj, JsonSerializerOptions);
        }
        public static string SerializeToString(object obj)
        {
            var opt = JsonSerializerOptions;
            opt.WriteIndented = false;
            return JsonSerializer.Serialize(obj, opt);
        }
    }
}
