using Services.Shared.Models;
using System.Text.Json.Serialization;

namespace Rpn.Services.Models
{
    /// <summary>
    /// Строка списка документооборотов Росприроднадзора: общие поля и ИНН/КПП организации
    /// </summary>
    public class RpnDocFlowItem : DocFlowItem
    {
        [JsonPropertyName("inn")]
        public string Inn { get; set; }

        [JsonPropertyName("kpp")]
        public string Kpp { get; set; }
    }
}
