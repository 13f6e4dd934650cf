/*
 * Adds the redirect payload to the handler redirect result, serialized in JSON as redirectData.
 */
using System.Text.Json.Serialization;

namespace Router.Shared
{
    public partial class HandlerRedirectResult
    {
        [JsonPropertyName("redirectData")]
        public object RedirectData { get; }
    }
}
