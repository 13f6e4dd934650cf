/*
 * Flat JSON model of requirement application data, using the camelCase names given for
 * System.Text.Json. Every value except IsLegal is a string, so dates and numbers pass through
 * unparsed.
 */
using System.Text.Json.Serialization;

namespace Router.Fss.Models
{
    public class RequirementsApplicationModel
    {
        [JsonPropertyName("dateStart")]
        public string DateStart { get; set; }

        [JsonPropertyName("id")]
        public string Id { get; set; }

        [JsonPropertyName("name")]
        public string Name { get; set; }

        [JsonPropertyName("inn")]
        public string Inn { get; set; }

        [JsonPropertyName("kpp")]
        public string Kpp { get; set; }

        [JsonPropertyName("rns")]
        public string Rns { get; set; }

        [JsonPropertyName("kpsFss")]
        public string KpsFss { get; set; }

        [JsonPropertyName("responsiblePersonName")]
        public string ResponsiblePersonName { get; set; }

        /// <summary>
        /// When the key is missing, this binds to false.
        /// </summary>
        [JsonPropertyName("isLegal")]
        public bool IsLegal { get; set; }

        [JsonPropertyName("firstName")]
        public string FirstName { get; set; }

        [JsonPropertyName("lastName")]
        public string LastName { get; set; }

        [JsonPropertyName("patronymic")]
        public string Patronymic { get; set; }

        [JsonPropertyName("docType")]
        public string DocType { get; set; }

        [JsonPropertyName("docDate")]
        public string DocDate { get; set; }

        [JsonPropertyName("docNum")]
        public string DocNum { get; set; }

        [JsonPropertyName("docSeries")]
        public string DocSeries { get; set; }
    }
}
