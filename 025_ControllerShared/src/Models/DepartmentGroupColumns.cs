using System.Text.Json;
using System.Text.Json.Serialization;

namespace Controller.Shared.Models
{
    /// <summary>
    /// Столбцы таблицы группы ЭДО, как их сохраняет страница
    /// </summary>
    public class DepartmentGroupColumns
    {
        [JsonPropertyName("edoName")]
        public string EdoName { get; set; }

        [JsonPropertyName("idGroup")]
        public int IdGroup { get; set; }

        [JsonPropertyName("columns")]
        public JsonElement Columns { get; set; }
    }
}
