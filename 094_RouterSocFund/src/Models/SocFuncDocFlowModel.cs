/*
 * Request model carrying one doc flow id, serialized as "id".
 */
using System.Text.Json.Serialization;

namespace Router.SocFund.Models
{
    public class SocFuncDocFlowModel
    {
        [JsonPropertyName("id")]
        public long Id { get; set; }
    }
}
