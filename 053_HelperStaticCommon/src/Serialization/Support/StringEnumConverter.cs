using System.Text.Json;
using System.Text.Json.Serialization;

namespace Helper.Static.Common.Serialization.Support;

public class StringEnumConverter<T> : JsonConverter<T>
{
    private readonly JsonConverter<T> _converter;
    private readonly Type _underlyingType;

    /// <summary>Initializes a new instance of the <see cref="StringEnumConverter{T}" /> class with quoted string.</summary>
    public StringEnumConverter() : this(null) { }

    /// <summary>Initializes a new instance of the <see cref="StringEnumConverter{T}" /> class using the converter from the given options.</summary>
    /// <param name="options">Options to control the behavior during (de)serialization.</param>
    public StringEnumConverter(JsonSerializerOptions options)
    {
        // With options, reading delegates to the converter those options resolve for T.
        if (options != null)
            _converter = (JsonConverter<T>)options.GetConverter(typeof(T));

        _underlyingType = typeof(T);
    }

    /// <inheritdoc/>
    public override bool CanConvert(Type typeToConvert) => typeof(T).IsAssignableFrom(typeToConvert);

    /// <inheritdoc/>
    public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        if (_converter != null)
            return _converter.Read(ref reader, _underlyingType, options);

        // Without options, the token must be a string.
        var value = reader.GetString();
        // A null or empty string yields default(T) instead of an error.
        if (string.IsNullOrEmpty(value))
            return default;

        // case insensitive for old .net framework
        if (!Enum.TryParse(_underlyingType, value, false, out var result) && !Enum.TryParse(_underlyingType, value, true, out result))
            throw new JsonException($"Unable to convert \"{value}\" to Enum \"{_underlyingType}\".");

        // Enum.TryParse also accepts numeric strings such as "2".
        return (T)result;
    }

    /// <inheritdoc/>
    public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
    {
       // Writing never uses the options converter: it writes the ToString name, and a null value
       // writes JSON null.
       writer.WriteStringValue(value?.ToString());
    }
}
