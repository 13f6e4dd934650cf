using System.Text.Json.Serialization;
using Common.Interfaces.Enums;

namespace Services.Shared.Models
{
    /// <summary>
    /// Документооборот, для основного документа которого создаются данные второго документа
    /// </summary>
    public class CreatorAdditionalDocInfoParams
    {
        [JsonPropertyName("docFlowId")]
        public string DocFlowId { get; set; }

        [JsonPropertyName("docFlowState")]
        public DocFlowState DocFlowState { get; set; }

        [JsonPropertyName("boxName")]
        public string BoxName { get; set; }
    }
}
