using System.Text.Json.Serialization;

namespace OnlineMK.Models.Common.DocumentInfo
{
    /// <summary>
    /// Hash data of the batch. Batch.HashIgnoredParams lists "batchHashInfo", so this object is
    /// left out of the hashes it carries.
    /// </summary>
    public class BatchHashInfo
    {
        /// <summary>
        /// Хеш файла по которому идет проверка уникальности файла для проверок
        /// </summary>
        [JsonPropertyName("fileHash")]
        public string FileHash { get; set; }

        /// <summary>
        /// Хеш параметров проверок для данного файла
        /// </summary>
        [JsonPropertyName("keyHash")]
        public string KeyHash { get; set; }

        /// <summary>
        /// Версия ключа
        /// </summary>
        [JsonPropertyName("versionInfo")]
        public string VersionInfo { get; set; }

        /// <summary>
        /// Общий хеш
        /// </summary>
        [JsonPropertyName("commonHash")]
        public string CommonHash { get; set; }
    }
}
