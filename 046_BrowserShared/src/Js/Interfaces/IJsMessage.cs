/*
 * Adds a JsType action and a string payload to the base message contract, written to JSON as
 * "type" and "data".
 */
using System;
using System.Text.Json.Serialization;
using Browser.Shared.Interfaces;

namespace Browser.Shared.Js.Interfaces
{
    public interface IJsMessage : IBrowserMessage
    {
        [JsonPropertyName("type")]
        JsType Type { get; set; }
        [JsonPropertyName("data")]
        string Data  { get; set; }
    }
}
