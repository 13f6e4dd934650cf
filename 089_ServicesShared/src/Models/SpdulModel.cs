using System.Text.Json.Serialization;

namespace Services.Shared.Models
{
    /// <summary>
    /// Вид документа, удостоверяющего личность (справочник СПДУЛ)
    /// </summary>
    public class SpdulModel
    {
        public SpdulModel(int code, string name)
        {
            Code = code;
            Name = name;
        }

        [JsonPropertyName("code")]
        public int Code { get; }

        [JsonPropertyName("name")]
        public string Name { get; }
    }
}
