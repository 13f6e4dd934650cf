/*
 * Defines the two message kinds and a base message that carries only that kind, written to JSON as
 * "messageType".
 */
using System.Text.Json.Serialization;
using Browser.Shared.Interfaces;

namespace Browser.Shared
{
    public enum MessageType
    {
        Route,
        Js
    }

    public class BrowserMessage : IBrowserMessage
    {
        [JsonPropertyName("messageType")]
        public MessageType MessageType { get; set; }
    }
}
