using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Common.Interfaces.Enums;
using Common.Interfaces.Models.Common;
using Common.ProgressEdo;

namespace Services.Shared.Models
{
    /// <summary>
    /// Основная информация о документообороте для отображения в таблице
    /// </summary>
    public class DocFlowShortInfo
    {
        [JsonPropertyName("id")]
        public long Id { get; set; }

        [JsonPropertyName("isRead")]
        public bool IsRead { get; set; }

        [JsonPropertyName("groupId")]
        public int? GroupId { get; set; }

        [JsonPropertyName("date")]
        public DateTime Date { get; set; }

        [JsonPropertyName("docFlowName")]
        public string DocFlowName { get; set; }

        [JsonPropertyName("documentType")]
        public string DocumentType { get; set; }

        [JsonPropertyName("from")]
        public string From { get; set; }

        [JsonPropertyName("to")]
        public string To { get; set; }

        [JsonPropertyName("boxName")]
        public string BoxName { get; set; }

        [JsonPropertyName("docFlowType")]
        public int DocFlowType { get; set; }

        [JsonPropertyName("mainDocumentType")]
        public int MainDocumentType { get; set; }

        [JsonPropertyName("responseRequestCheck")]
        public bool ResponseRequestCheck { get; set; }

        [JsonPropertyName("message")]
        public MessageInfo Message { get; set; }

        [JsonPropertyName("docFlowCommonState")]
        public DocFlowState DocFlowCommonState { get; set; }

        [JsonPropertyName("transStates")]
        public List<TransState> TransStates { get; set; }
    }
}
