using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Services.Shared.Models
{
    /// <summary>
    /// Страница списка документооборотов с общим числом и числом непрочитанных
    /// </summary>
    public class DocFlows<TDocFlowItem> where TDocFlowItem : DocFlowItem
    {
        [JsonPropertyName("allCount")]
        public int AllCount { get; set; }

        [JsonPropertyName("unreadCount")]
        public int UnreadCount { get; set; }

        [JsonPropertyName("data")]
        public List<TDocFlowItem> Data { get; set; } = new List<TDocFlowItem>();

        public static DocFlows<TDocFlowItem> GetBaseEmptyObject() => new DocFlows<TDocFlowItem>();
    }
}
