using System;
using System.Text.Json.Serialization;

namespace Services.Shared.Models
{
    /// <summary>
    /// Строка списка документооборотов; отделы добавляют к ней свои поля
    /// </summary>
    public class DocFlowItem
    {
        [JsonPropertyName("id")]
        public long Id { get; set; }

        [JsonPropertyName("docFlowId")]
        public string DocFlowId { get; set; }

        [JsonPropertyName("groupId")]
        public int? GroupId { get; set; }

        [JsonPropertyName("boxName")]
        public string BoxName { get; set; }

        [JsonPropertyName("isRead")]
        public bool IsRead { get; set; }

        [JsonPropertyName("docFlowName")]
        public string DocFlowName { get; set; }

        [JsonPropertyName("companyName")]
        public string CompanyName { get; set; }

        [JsonPropertyName("fileName")]
        public string FileName { get; set; }

        [JsonPropertyName("code")]
        public string Code { get; set; }

        [JsonPropertyName("sendDate")]
        public DateTime SendDate { get; set; }

        [JsonPropertyName("period")]
        public string Period { get; set; }

        [JsonPropertyName("year")]
        public string Year { get; set; }
    }
}
