/*
 * Adds the redirect payload to the router redirect result, serialized in JSON as redirectData.
 */
using System.Text.Json.Serialization;

namespace Router.Shared.Results
{
    public partial class RouterRedirectResult
    {
        [JsonPropertyName("redirectData")]
        public object RedirectData { get; }
    }
}
