using System.Text.Json.Serialization;

namespace Services.Shared.Models
{
    /// <summary>
    /// Результат подготовки контента: имя файла для сохранения и часть ссылки, по которой контент отдаётся
    /// </summary>
    public class ContentFetchResult
    {
        [JsonPropertyName("fileName")]
        public string FileName { get; set; }

        [JsonPropertyName("loadedUrlPart")]
        public string LoadedUrlPart { get; set; }
    }
}
