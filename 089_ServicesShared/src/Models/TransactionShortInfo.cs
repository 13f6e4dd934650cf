using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Common.Interfaces.Enums;
using Common.Interfaces.Models.Common;

namespace Services.Shared.Models
{
    /// <summary>
    /// Строка транзакции документооборота, с транзакцией-ответом
    /// </summary>
    public class TransactionShortInfo
    {
        [JsonPropertyName("id")]
        public long Id { get; set; }

        [JsonPropertyName("date")]
        public DateTime Date { get; set; }

        [JsonPropertyName("state")]
        public DocFlowState State { get; set; }

        [JsonPropertyName("isIncoming")]
        public bool IsIncoming { get; set; }

        [JsonPropertyName("disabled")]
        public bool Disabled { get; set; }

        [JsonPropertyName("message")]
        public MessageInfo Message { get; set; }

        [JsonPropertyName("mainDocument")]
        public DocumentShortInfo MainDocument { get; set; }

        [JsonPropertyName("attachmentDocument")]
        public List<DocumentShortInfo> AttachmentDocument { get; set; }

        [JsonPropertyName("answerTransaction")]
        public TransactionShortInfo AnswerTransaction { get; set; }
    }
}
