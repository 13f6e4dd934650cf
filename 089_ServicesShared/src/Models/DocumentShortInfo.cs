using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Services.Shared.Models
{
    /// <summary>
    /// Документ транзакции для отображения
    /// </summary>
    public class DocumentShortInfo
    {
        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("filename")]
        public string Filename { get; set; }

        [JsonPropertyName("idIntoContainer")]
        public string IdIntoContainer { get; set; }

        [JsonPropertyName("signInfo")]
        public List<SignInfo> SignInfo { get; set; }
    }
}
