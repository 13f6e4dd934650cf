/*
 * A System.Text.Json converter that reads and writes enum values of T as their names. Reading
 * tries an exact match first and then ignores case.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace OnlineMK.Models.Common.Enum.Support
{
    public class StringEnumConverter<T>
    : JsonConverter<T>
    {
        private readonly JsonConverter<T> _converter;
        private readonly Type _underlyingType;

        public StringEnumConverter() : this(null) { }

        /// <summary>
        /// With options, reading is delegated to the converter those options resolve for T. The
        /// parameterless constructor passes null, so its own string parsing is used instead.
        /// </summary>
        public StringEnumConverter(JsonSerializerOptions options)
        {
            if (options != null)
                _converter = (JsonConverter<T>)options.GetConverter(typeof(T));

            _underlyingType = typeof(T);
        }

        public override bool CanConvert(Type typeToConvert) =>
            typeof(T).IsAssignableFrom(typeToConvert);

        public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (_converter != null)
                return _converter.Read(ref reader, _underlyingType, options);

            // A JSON null or empty string yields default(T), which is Default for FcOperationType
            // and None for SourceFileProviderType.
            string enumString = reader.GetString();
            if (string.IsNullOrEmpty(enumString))
                return default(T);

            // Case-sensitive parse first, then case-insensitive: "zip" fails the first and matches
            // Zip on the second. A numeric string such as "2" also parses. Anything else throws
            // JsonException.
            if (!System.Enum.TryParse(_underlyingType, enumString, false, out object enumObject)
                && !System.Enum.TryParse(_underlyingType, enumString, true, out enumObject))
            {
                throw new JsonException(string.Format("Unable to convert \"{0}\" to Enum \"{1}\".", enumString, _underlyingType));
            }

            return (T)enumObject;
        }

        public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
        {
            // Enum ToString writes the member name, or the number if the value has no named
            // member.
            writer.WriteStringValue(value?.ToString());
        }
    }
}
