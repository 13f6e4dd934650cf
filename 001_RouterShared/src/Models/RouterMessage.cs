/*
 * Message routed to a handler, also usable as a browser message; properties map to camelCase JSON
 * names, and the request id is written as "_requestId".
 */
using System.Text.Json.Serialization;
using Browser.Shared;
using Browser.Shared.Interfaces;
using Router.Interfaces;

namespace Router.Shared.Models
{
    public class RouterMessage : IRouteMessage, IBrowserMessage
    {
        [JsonPropertyName("messageType")]
        public MessageType MessageType { get; set; }

        [JsonPropertyName("route")]
        public string Route { get; set; }

        [JsonPropertyName("body")]
        public string Body { get; set; }

        [JsonPropertyName("_requestId")]
        public string RequestId { get; set; }

        /// <summary>
        /// Sets route, body and request id, leaving MessageType at its enum default.
        /// </summary>
        public RouterMessage(string route, string body, string requestId)
        {
            Route = route;
            Body = body;
            RequestId = requestId;
        }
    }
}
