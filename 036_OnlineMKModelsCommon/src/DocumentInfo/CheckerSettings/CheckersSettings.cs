/*
 * Per-batch or per-document check settings deserialized from JSON. These include an on/off flag
 * for each checker, a flag that turns off the attachment check, and free-form key/value
 * parameters. Each checker object holds only a Disabled flag, and the whole object may be absent,
 * which leaves it null.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using OnlineMK.Models.Common.Dict;

namespace OnlineMK.Models.Common.DocumentInfo.CheckerSettings
{
    /// <summary>
    /// Параметры проверок
    /// </summary>
    public class CheckersSettings
    {
        [JsonPropertyName("checkerXml")]
        public CheckerXmlSettings CheckerXml { get; set; }

        [JsonPropertyName("checkerUfa")]
        public CheckerUfaSettings CheckerUfa { get; set; }

        /// <summary>
        /// Отключена ли проверка вложений
        /// </summary>
        [JsonPropertyName("disableAttachmentChecker")]
        public bool DisableAttachmentChecker { get; set; }

        [JsonPropertyName("additionalParams")]
        public List<DictionaryPair> AdditionalParams { get; set; }

        /// <summary>
        /// Nullable, so a missing JSON property stays null and can be told apart from an explicit
        /// false.
        /// </summary>
        [JsonPropertyName("сhecksRegDisabled")]
        public bool? ChecksRegDisabled { get; set; }

        [JsonPropertyName("сhecksDisabled")]
        public bool? ChecksDisabled { get; set; }
    }

    public class CheckerUfaSettings
    {
        [JsonPropertyName("disabled")]
        public bool Disabled { get; set; }
    }

    public class CheckerXmlSettings
    {
        [JsonPropertyName("disabled")]
        public bool Disabled { get; set; }
    }
}
