/*
 * Wraps System.Text.Json for strings and streams, returning null for null input instead of calling
 * the serializer. The deserializers default to case-insensitive property matching, so "name" binds
 * to Name.
 */
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace Helper.Static.Common.Serialization;

public static class JsonSerializerHelper
{
    /// <summary>
    /// Сериализация объекта
    /// </summary>
    /// <param name="dropNullFields">Не сериализовывать null поля</param>
    public static string JsonSerialize<TSource>(TSource source, bool dropNullFields = true) where TSource : class
    {
        // Fresh options are built on each call; with dropNullFields true, properties whose value
        // is null are left out of the JSON.
        return source == null
            ? null
            : JsonSerializer.Serialize(source, new JsonSerializerOptions
            {
                PropertyNameCaseInsensitive = true,
                IgnoreNullValues = dropNullFields
            });
    }

    public static string JsonSerializeWithSettings<TSource>(TSource source,
        JsonSerializerOptions serializerSettings = null)
        where TSource : class
    {
        if (source == null) return null;
        // Without settings the library defaults apply, so null values are written.
        if (serializerSettings == null)
            return JsonSerializer.Serialize(source);

        return JsonSerializer.Serialize(source, serializerSettings);
    }

    public static async Task JsonSerialize<TValue>(System.IO.Stream sourceStream, TValue value,
        JsonSerializerOptions serializerOptions = null) where TValue : class
    {
        // Writes from the stream's current position and leaves the stream open and not rewound;
        // the caller positions and disposes it.
        await JsonSerializer.SerializeAsync(sourceStream, value, serializerOptions);
    }

    /// <summary>
    /// Десериализация объекта
    /// </summary>
    public static TDestination JsonDeserialize<TDestination>(this string someData,
        JsonSerializerOptions options = null)
        where TDestination : class
    {
        options ??= new JsonSerializerOptions {PropertyNameCaseInsensitive = true};

        // A null string gives null; an empty or malformed string makes the serializer throw
        // JsonException.
        return someData == null ? null : JsonSerializer.Deserialize<TDestination>(someData, options);
    }

    public static async Task<TDestination> JsonDeserialize<TDestination>(System.IO.Stream jsonStream,
        JsonSerializerOptions options = null)
        where TDestination : class
    {
        options ??= new JsonSerializerOptions {PropertyNameCaseInsensitive = true};

        if (jsonStream == null) return null;

        // Reads from the stream's current position to its end; the stream is not rewound first.
        return await JsonSerializer.DeserializeAsync<TDestination>(jsonStream, options);
    }
}
