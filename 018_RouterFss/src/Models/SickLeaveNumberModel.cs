/*
 * Body for setting a sick-leave number, naming the target docflow and the new value.
 */
using System.Text.Json.Serialization;

namespace Router.Fss.Models
{
    public class SickLeaveNumberModel
    {
        [JsonPropertyName("docFlowId")]
        public long DocFlowId { get; set; }

        [JsonPropertyName("value")]
        public string Value { get; set; }
    }
}
