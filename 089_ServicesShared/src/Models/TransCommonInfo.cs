using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Services.Shared.Models
{
    /// <summary>
    /// Транзакции документооборота
    /// </summary>
    public class TransCommonInfo
    {
        [JsonPropertyName("transactionCount")]
        public int TransactionCount { get; set; }

        [JsonPropertyName("transactionCommonInfo")]
        public List<TransactionShortInfo> TransactionCommonInfo { get; set; } = new List<TransactionShortInfo>();
    }
}
