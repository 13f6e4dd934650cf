/*
 * Error payload serialized to JSON; the CustomError property is written under the name
 * "isCustomError".
 */
using System.Text.Json.Serialization;

namespace Router.Shared.Models
{
    public class ErrorDesc
    {
        [JsonPropertyName("header")]
        public string Header { get; set; }

        [JsonPropertyName("errorText")]
        public string ErrorText { get; set; }

        [JsonPropertyName("isCustomError")]
        public bool CustomError { get; set; }
    }
}
