using System.Text.Json.Serialization;

namespace Services.Shared.Models
{
    /// <summary>
    /// Поисковая строка списка документооборотов
    /// </summary>
    public class SearchModel
    {
        [JsonPropertyName("commonSearchString")]
        public string CommonSearchString { get; set; }
    }
}
