using System.Collections.Generic;
using System.Text.Json.Serialization;
using OnlineMK.Models.Out.Dict;

namespace OnlineMK.Models.Out
{
    /// <summary>
    /// Результат проверки пачки МК-Онлайн: протоколы и словари извлеченных значений
    /// </summary>
    public class OnlineMkResultDto : OnlineMkResultDtoBase
    {
        [JsonPropertyName("checkResult")]
        public CheckResult CheckResult { get; set; }

        [JsonPropertyName("dictionaries")]
        public List<Dictionary> Dictionaries { get; set; }
    }

    /// <summary>
    /// Общий протокол и протоколы по каждому чекеру
    /// </summary>
    public class CheckResult
    {
        [JsonPropertyName("protocol")]
        public string Protocol { get; set; }

        [JsonPropertyName("checkersProtocols")]
        public List<CheckerProtocol> CheckersProtocols { get; set; }
    }

    public class CheckerProtocol
    {
        [JsonPropertyName("checker")]
        public string Checker { get; set; }

        [JsonPropertyName("protocol")]
        public string Protocol { get; set; }
    }
}
