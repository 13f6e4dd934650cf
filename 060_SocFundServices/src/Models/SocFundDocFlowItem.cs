using System.Text.Json.Serialization;
using Services.Shared.Models;
using System.Collections.Generic;

namespace SocFund.Services.Models
{
    /// <summary>
    /// One row of the fund exchange list; Childrens nests further rows of the same shape, forming a
    /// tree.
    /// </summary>
    public class SocFundDocFlowItem : DocFlowItem
    {
        /// <summary>
        /// РНС
        /// </summary>
        [JsonPropertyName("rns")]
        public string Rns { get; set; }
        /// <summary>
        ///  Наименование страхователя
        /// </summary>
        [JsonPropertyName("name")]
        public string Name { get; set; }
        /// <summary>
        /// Вид отчетной отчетности
        /// </summary>
        [JsonPropertyName("section")]
        public string Section { get; set; }
        /// <summary>
        /// Вид предоставленных сведений/Подвид корректировки
        /// </summary>
        [JsonPropertyName("subsection")]
        public string Subsection { get; set; }
        /// <summary>
        /// Отчетный период (месяц, квартал год) – для сведений ОДСП
        /// </summary>
        [JsonPropertyName("reportRange")]
        public string ReportRange { get; set; }
        /// <summary>
        /// Отчетный год (календарный год) – для сведений ОДСП
        /// </summary>
        [JsonPropertyName("reportYear")]
        public string ReportYear { get; set; }

        /// <summary>
        /// Plain strings written to JSON as is; nothing here ties TypeDescription to Type.
        /// </summary>
        [JsonPropertyName("type")]
        public string Type { get; set; }
        
        [JsonPropertyName("typeDescription")]
        public string TypeDescription { get; set; }
        
        /// <summary>
        /// Serialized as "children" despite the property name; null when no nested rows are set.
        /// </summary>
        [JsonPropertyName("children")]
        public List<SocFundDocFlowItem> Childrens { get; set; }
    }
}
