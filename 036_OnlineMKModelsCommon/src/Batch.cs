/*
 * Describes a document batch as it is read from and written to JSON: its identifiers, the Document
 * entries, unpack paths, check settings and initiator details. JsonPropertyName attributes fix
 * each JSON name, and OperationType goes through the string enum converter, so it appears as a
 * name rather than a number. Members marked JsonIgnore exist only in memory: unzip errors, the
 * error file name flag, the processing error and the derived source type. BatchProcessingError
 * pairs a validator error code with its text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Serialization;
using OnlineMK.Models.Common.DocumentInfo;
using OnlineMK.Models.Common.DocumentInfo.ErrorOfValidate;
using OnlineMK.Models.Common.Enum;

namespace OnlineMK.Models.Common
{
    public class Batch
    {
        [JsonPropertyName("batchHashInfo")]
        public BatchHashInfo BatchHashInfo { get; set; }

        /// <summary>
        /// Тип операции
        /// </summary>
        [JsonPropertyName("operationType")]
        [JsonConverter(typeof(Enum.Support.StringEnumConverter<FcOperationType>))]
        public FcOperationType OperationType { get; set; }

        /// <summary>
        /// Идентификатор пакета докуметов
        /// </summary>
        [JsonPropertyName("batchId")]
        public Guid BatchId { get; set; }

        [JsonPropertyName("idDocBatchProcessing")]
        public Guid IdDocBatchProcessing { get; set; }

        /// <summary>
        /// Документы в пакете
        /// </summary>
        [JsonPropertyName("documents")]
        public List<Document> Documents { get; set; }

        /// <summary>
        /// Путь до директории с распакованным пакетом
        /// </summary>
        [JsonPropertyName("pathToDirectory")]
        public string PathToDirectory { get; set; }

        /// <summary>
        /// Список параметров проверок для данного пакета
        /// </summary>
        [JsonPropertyName("batchCheckSettings")]
        public DocumentInfo.CheckerSettings.CheckersSettings BatchCheckerSettings { get; set; }

        /// <summary>
        /// Параметры инициатора
        /// </summary>
        [JsonPropertyName("additionalBatchInfo")]
        public AdditionalBatchInfo AdditionalBatchInfo { get; set; }

        [JsonPropertyName("pathToSourceZip")]
        public string PathToSourceZip { get; set; }

        /// <summary>
        /// Not serialized, so it stays null after deserialization until code assigns it.
        /// </summary>
        [JsonIgnore]
        public ErrorOfUnzipDesk ErrorOfUnzipDesk { get; set; }

        [JsonIgnore]
        public bool NeedAddToErrorOfFileName { get; set; }

        /// <summary>
        /// Static list of JSON property names taken from both Batch ("batchId", "batchHashInfo")
        /// and Document ("idDocument", "documentProviderType"). They must match the
        /// JsonPropertyName values exactly.
        /// </summary>
        public static List<string> HashIgnoredParams { get; } = new List<string>()
        {
            "batchId", "additionalBatchInfo", "idDocBatchProcessing", "batchHashInfo",
            "idDocument", "sourceOfFileToCheck", "documentProviderType"
        };

        /// <summary>
        /// Derived on each read and never serialized. The result is Zip as soon as one document has
        /// a Zip provider; otherwise it is None, and Http is never returned. Documents must be
        /// non-null, because Any throws on null.
        /// </summary>
        [JsonIgnore]
        public Enum.TypeOfSource TypeOfSource
        {
            get
            {
                if (Documents.Any(q => q.DocumentProviderType == Enum.SourceFileProviderType.Zip))
                {
                    return Enum.TypeOfSource.Zip;
                }

                return Enum.TypeOfSource.None;
            }
        }

        /// <summary>
        /// Runtime-only error slot. It is excluded from JSON like ErrorOfUnzipDesk.
        /// </summary>
        [JsonIgnore]
        public BatchProcessingError BatchProcessingError { get; set; }
    }

    public class BatchProcessingError
    {
        /// <summary>
        /// Код ошибки
        /// </summary>
        public CodeOfValidatorError CodeOfValidatorError { get; set; }

        /// <summary>
        /// Текст ошибки
        /// </summary>
        public string TextOfError { get; set; }
    }
}
