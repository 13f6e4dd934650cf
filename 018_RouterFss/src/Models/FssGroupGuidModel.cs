/*
 * Carries the groupGuid that GetChildren reads from the message body.
 */
using System.Text.Json.Serialization;

namespace Router.Fss.Models
{
    public class FssGroupGuidModel
    {
        [JsonPropertyName("groupGuid")]
        public string GroupGuid { get; set; }
    }
}
