using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Services.Shared.Models
{
    /// <summary>
    /// Группы документооборотов ящика с числом непрочитанных в каждой
    /// </summary>
    public class GroupList
    {
        [JsonPropertyName("groups")]
        public List<GroupItem> Groups { get; set; } = new List<GroupItem>();
    }

    public class GroupItem
    {
        [JsonPropertyName("id")]
        public int Id { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("unreadCount")]
        public int UnreadCount { get; set; }
    }
}
