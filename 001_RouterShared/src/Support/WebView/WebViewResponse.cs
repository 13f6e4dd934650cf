/*
 * Response sent back to the web view: a data string paired with a request id, written under the
 * same "_requestId" name that incoming messages use, so a reply can be matched to its request.
 */
using System.Text.Json.Serialization;

namespace Router.Shared.Support.WebView
{
    public class WebViewResponse
    {
        [JsonPropertyName("data")]
        public string Data { get; set; }
        [JsonPropertyName("_requestId")]
        public string RequestId { get; set; }

        public WebViewResponse(string data, string requestId)
        {
            Data = data;
            RequestId = requestId;
        }
    }
}
