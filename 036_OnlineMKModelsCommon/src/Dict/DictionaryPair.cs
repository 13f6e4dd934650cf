/*
 * A string key and value pair, serialized as a JSON object with the properties "key" and "value".
 */
using System.Text.Json.Serialization;

namespace OnlineMK.Models.Common.Dict
{
    public class DictionaryPair
    {
        [JsonPropertyName("key")]
        public string Key { get; set; }

        [JsonPropertyName("value")]
        public string Value { get; set; }
    }
}
