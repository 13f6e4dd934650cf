/*
 * Contract for every browser message: a kind tag written to JSON under "messageType".
 */
using System.Text.Json.Serialization;

namespace Browser.Shared.Interfaces
{
    public interface IBrowserMessage
    {
        [JsonPropertyName("messageType")]
        MessageType MessageType { get; set; }
    }
}
