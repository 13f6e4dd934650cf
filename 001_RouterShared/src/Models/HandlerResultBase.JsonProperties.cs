/*
 * Gives the handler result base a status code and a payload, serialized in JSON as statusCode and
 * result.
 */
using System.Text.Json.Serialization;

namespace Router.Shared.Models
{
    public partial class HandlerResultBase
    {
        [JsonPropertyName("statusCode")]
        public int StatusCode { get; }

        [JsonPropertyName("result")]
        public object Result { get; }
    }
}
