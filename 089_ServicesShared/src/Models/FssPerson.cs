using System.Text.Json.Serialization;

namespace Services.Shared.Models
{
    /// <summary>
    /// ФИО застрахованного лица
    /// </summary>
    public class FssPerson
    {
        [JsonPropertyName("lastName")]
        public string LastName { get; set; }

        [JsonPropertyName("firstName")]
        public string FirstName { get; set; }

        [JsonPropertyName("patronymic")]
        public string Patronymic { get; set; }
    }
}
