/*
 * Declares the router result's status code, request id and payload with their JSON names; the
 * request id goes out as _requestId, with a leading underscore.
 */
using System.Text.Json.Serialization;

namespace Router.Shared.Results
{
    public partial class RouterResult
    {
        /// <summary>
        /// Builds a result with a status code and request id only.
        /// </summary>
        public RouterResult(int statusCode, string requestId) : this(statusCode, requestId, null)
        {
        }

        [JsonPropertyName("statusCode")]
        public int StatusCode { get; }

        [JsonPropertyName("_requestId")]
        public string RequestId { get; }

        [JsonPropertyName("result")]
        public object Result { get; }
    }
}
