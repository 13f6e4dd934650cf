/*
 * JSON shape of a named dictionary of key-value pairs. Property names come from JsonPropertyName:
 * name, dictionaries, key and value.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace OnlineMK.Models.Out.Dict
{
    /// <summary>
    /// Словарь значений, извлеченных из одного документа (или общий словарь пачки)
    /// </summary>
    public class Dictionary
    {
        [JsonPropertyName("name")]
        public string Name { get; set; }

        /// <summary>
        /// Starts as an empty list, so a new instance serializes "dictionaries" as [] rather than
        /// null.
        /// </summary>
        [JsonPropertyName("dictionaries")]
        public List<DictionaryPair> Dictionaries { get; set; } = new List<DictionaryPair>();
    }

    /// <summary>
    /// One key and its value, both strings.
    /// </summary>
    public class DictionaryPair
    {
        [JsonPropertyName("key")]
        public string Key { get; set; }

        [JsonPropertyName("value")]
        public string Value { get; set; }
    }
}
