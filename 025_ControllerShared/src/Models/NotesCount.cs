/*
 * Carries how many notes one document flow has, serialized in JSON as docFlowId and count.
 */
using System.Text.Json.Serialization;

namespace Controller.Shared.Models
{
    /// <summary>
    /// Число заметок документооборота
    /// </summary>
    public class NotesCount
    {
        [JsonPropertyName("docFlowId")]
        public long DocFlowId { get; set; }

        [JsonPropertyName("count")]
        public int Count { get; set; }
    }
}
