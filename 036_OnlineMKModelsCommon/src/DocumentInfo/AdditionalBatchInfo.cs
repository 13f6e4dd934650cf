using System.Text.Json.Serialization;

namespace OnlineMK.Models.Common.DocumentInfo
{
    /// <summary>
    /// Initiator parameters. The key "initiatoVersion" must stay spelled exactly as it is to keep
    /// binding to the same JSON field.
    /// </summary>
    public class AdditionalBatchInfo
    {
        /// <summary>
        /// Версия инициатора
        /// </summary>
        [JsonPropertyName("initiatoVersion")]
        public string InitiatoVersion { get; set; }

        /// <summary>
        /// Имя инициатора
        /// </summary>
        [JsonPropertyName("nameOfInitiator")]
        public string NameOfInitiator { get; set; }

        /// <summary>
        /// Размер пакета
        /// </summary>
        [JsonPropertyName("batchSize")]
        public long BatchSize { get; set; }
    }
}
