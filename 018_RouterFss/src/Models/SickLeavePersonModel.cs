/*
 * Body for creating or renaming a natural person. SNILS is the lookup key, and only the patronymic
 * is optional.
 */
using System.Text.Json.Serialization;

namespace Router.Fss.Models
{
    public class SickLeavePersonModel
    {
        [JsonPropertyName("snils")]
        public string Snils { get; set; }

        [JsonPropertyName("lastName")]
        public string LastName { get; set; }

        [JsonPropertyName("firstName")]
        public string FirstName { get; set; }

        [JsonPropertyName("patronymic")]
        public string Patronymic { get; set; }
    }
}
