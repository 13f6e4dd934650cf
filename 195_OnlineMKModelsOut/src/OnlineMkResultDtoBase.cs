/*
 * Flags shared by MK-Online check results, written to JSON as hasTechnicalError and enableCache;
 * both stay false unless set.
 */
using System.Text.Json.Serialization;

namespace OnlineMK.Models.Out
{
    /// <summary>
    /// Общие признаки результата проверки МК-Онлайн
    /// </summary>
    public class OnlineMkResultDtoBase
    {
        [JsonPropertyName("hasTechnicalError")]
        public bool HasTechnicalError { get; set; }

        [JsonPropertyName("enableCache")]
        public bool EnableCache { get; set; }
    }
}
