/*
 * Concrete JS message with an action and a string payload; under MessageJson's converter,
 * JsType.OpenExplorer is written as the string "openExplorer".
 */
using System;
using System.Text.Json.Serialization;
using Browser.Shared.Js.Interfaces;

namespace Browser.Shared.Js
{
    public enum JsType
    {
        OpenExplorer,
        OpenImportFssAnswerRequirements
    }

    public class JsMessage : IJsMessage
    {
        /// <summary>
        /// Not set here, so it stays Route (the enum's zero value) unless the sender sets Js.
        /// </summary>
        [JsonPropertyName("messageType")]
        public MessageType MessageType { get; set; }

        [JsonPropertyName("type")]
        public JsType Type { get; set; }

        [JsonPropertyName("data")]
        public string Data { get; set; }
    }
}
