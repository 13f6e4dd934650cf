/*
 * Reads a TimeSpan serialized as a JSON object, taking its value from the Ticks property and
 * skipping all other properties.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Helper.Static.Common.Serialization;

public class CategoryJsonConverter : JsonConverter<TimeSpan>
{
    public override TimeSpan Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        TimeSpan? timeSpan = null;
        if (reader.TokenType != JsonTokenType.StartObject) throw new JsonException();

        while (reader.Read())
        {
            if (reader.TokenType == JsonTokenType.EndObject) break;
            if (reader.TokenType == JsonTokenType.PropertyName)
            {
                var propertyName = reader.GetString();
                reader.Read();
                // Ticks are 100-nanosecond units, so {"Ticks":600000000} gives one minute. A
                // non-integer Ticks value is skipped, and a later Ticks overrides an earlier one.
                if (propertyName == "Ticks" && reader.TryGetInt64(out var ticks)) 
                    timeSpan = TimeSpan.FromTicks(ticks);
            }
        }

        // An object without a usable Ticks value fails with a plain Exception, not a
        // JsonException.
        if (timeSpan == null) throw new Exception("Ошибка при получении данных о времени работы ");
        return timeSpan.Value;
    }

    public override void Write(Utf8JsonWriter writer, TimeSpan value, JsonSerializerOptions options)
    {
    }
}
