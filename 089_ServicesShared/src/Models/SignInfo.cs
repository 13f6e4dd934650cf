using System;
using System.Text.Json.Serialization;

namespace Services.Shared.Models
{
    /// <summary>
    /// Подпись документа в строке транзакции
    /// </summary>
    public class SignInfo
    {
        [JsonPropertyName("certificateId")]
        public string CertificateId { get; set; }

        [JsonPropertyName("signDate")]
        public DateTime? SignDate { get; set; }

        [JsonPropertyName("signOk")]
        public bool SignOk { get; set; }

        [JsonPropertyName("signer")]
        public string Signer { get; set; }
    }
}
