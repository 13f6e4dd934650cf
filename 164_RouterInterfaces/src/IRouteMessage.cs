/*
 * Extends the browser message with a route, a body and a request id, each bound to a fixed JSON
 * property name.
 */
using Browser.Shared.Interfaces;
using System.Text.Json.Serialization;

namespace Router.Interfaces
{
    public interface IRouteMessage: IBrowserMessage
    {
        [JsonPropertyName("route")]
        string Route { get; set; }
        [JsonPropertyName("body")]
        string Body { get; set; }

        [JsonPropertyName("_requestId")]
        string RequestId { get; set; }
    }
}
