/*
 * Newtonsoft.Json converter that reads the JSON at hand as TConcrete, so a member declared as an
 * interface can still be filled with an object; writing is left to the serializer.
 */
using System;
using Newtonsoft.Json;

namespace Helper.Static.Serialization.Converter
{
    /// <summary>
    /// Читает свойство, объявленное интерфейсом, как конкретный тип TConcrete.
    /// </summary>
    public class ConcreteTypeConverter<TConcrete> : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // Accepts every type without checking objectType, so it applies wherever it is
            // registered.
            return true;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            return serializer.Deserialize<TConcrete>(reader);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }
    }
}
