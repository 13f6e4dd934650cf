/*
 * Has the same JSON shape as RouterMessage, but with only settable properties and an implicit
 * parameterless constructor, so it can be created empty and filled through its setters.
 */
using System.Text.Json.Serialization;
using Browser.Shared;
using Browser.Shared.Interfaces;
using Router.Interfaces;

namespace Router.Shared.Support.WebView
{
    public class RouteMessage : IRouteMessage, IBrowserMessage
    {
        [JsonPropertyName("messageType")]
        public MessageType MessageType { get; set; }

        [JsonPropertyName("route")]
        public string Route { get; set; }

        [JsonPropertyName("body")]
        public string Body { get; set; }

        [JsonPropertyName("_requestId")]
        public string RequestId { get; set; }
    }
}
