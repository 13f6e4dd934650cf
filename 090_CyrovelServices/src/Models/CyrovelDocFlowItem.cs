/*
 * Extends the shared document-flow item with two string fields that System.Text.Json reads and
 * writes under fixed property names.
 */
using Services.Shared.Models;
using System.Text.Json.Serialization;

namespace Cyrovel.Services.Models
{
    public class CyrovelDocFlowItem : DocFlowItem
    {
        [JsonPropertyName("okpo")]
        public string Okpo { get; set; }

        /// <summary>
        /// Обозначение входящего документа
        /// </summary>
        [JsonPropertyName("documentIdentifier")]
        public string DocumentIdentificate { get; set; }
    }
}
