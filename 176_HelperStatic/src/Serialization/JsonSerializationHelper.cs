/*
 * Newtonsoft.Json extension methods that turn any value into JSON text, optionally leaving out
 * null members, and turn JSON text back into a typed value.
 */
using Newtonsoft.Json;

namespace Helper.Static.Serialization
{
    /// <summary>
    /// Сериализация в json через Newtonsoft.Json.
    /// </summary>
    public static class JsonSerializationHelper
    {
        /// <param name="dropNullFields">Не писать поля со значением null</param>
        public static string JsonSerialize<TSource>(this TSource source, bool dropNullFields)
        {
            // Ignore omits null-valued properties entirely, while Include writes them as explicit
            // JSON null.
            return JsonConvert.SerializeObject(source, new JsonSerializerSettings
            {
                NullValueHandling = dropNullFields ? NullValueHandling.Ignore : NullValueHandling.Include
            });
        }

        public static TDestination JsonDeserialize<TDestination>(this string json)
        {
            return JsonConvert.DeserializeObject<TDestination>(json);
        }
    }
}
