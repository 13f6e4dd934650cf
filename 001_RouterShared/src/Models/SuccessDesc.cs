/*
 * Success payload for JSON with a message, a success flag and a file path, under camelCase names.
 */
using System.Text.Json.Serialization;

namespace Router.Shared.Models
{
    public class SuccessDesc
    {
        [JsonPropertyName("message")]
        public string Message { get; set; }

        [JsonPropertyName("success")]
        public bool Success { get; set; }

        [JsonPropertyName("filePath")] 
        public string FilePath { get; set; }
    }
}
