using System;
using System.Text.Json.Serialization;
using OnlineMK.Models.Common.DocumentInfo.CheckerSettings;
using OnlineMK.Models.Common.Enum;

namespace OnlineMK.Models.Common.DocumentInfo
{
    /// <summary>
    /// One file of the batch. The boolean flags are independent, and each is false when its key is
    /// absent from the JSON. The identification codes are nullable, so a missing code stays null
    /// instead of becoming 0. The keys idDocument, sourceOfFileToCheck and documentProviderType
    /// appear in Batch.HashIgnoredParams. DocumentProviderType is written as its enum name, and the
    /// value Zip makes Batch.TypeOfSource return Zip. CheckersSettings here is per document and is
    /// separate from Batch.BatchCheckerSettings.
    /// </summary>
    public class Document
    {
        /// <summary>
        /// Идентификатор документа
        /// </summary>
        [JsonPropertyName("idDocument")]
        public Guid IdDocument { get; set; }

        /// <summary>
        /// Имя файла
        /// </summary>
        [JsonPropertyName("fileName")]
        public string FileName { get; set; }

        /// <summary>
        /// Использовать имя файла в транзакции контента
        /// <para>
        /// - true - в контенте редактируется имя файла
        /// </para>
        /// <para>
        /// - false - в контенте происходит вставка в поле FileName
        /// </para>
        /// </summary>
        [JsonPropertyName("fileNameOperate")]
        public bool FileNameOperate { get; set; }

        /// <summary>
        /// Является ли документ контентом
        /// </summary>
        [JsonPropertyName("isMain")]
        public bool IsMain { get; set; }

        /// <summary>
        /// Отправлять ли документ на проверку
        /// </summary>
        [JsonPropertyName("isValidate")]
        public bool IsValidate { get; set; }

        /// <summary>
        /// Является ли вложением
        /// </summary>
        [JsonPropertyName("isAttachment")]
        public bool IsAttachment { get; set; }

        /// <summary>
        /// Игнорировать документ при разархивации
        /// </summary>
        [JsonPropertyName("isIgnored")]
        public bool IsIgnored { get; set; }

        /// <summary>
        /// Принадлежит ли документ отчету об исправлении
        /// </summary>
        [JsonPropertyName("isCorrection")]
        public bool IsCorrection { get; set; }

        /// <summary>
        /// Информация об идентификации
        /// </summary>
        [JsonPropertyName("identificationDocInfo")]
        public Common.DocumentInfo.IdentificationDocInfo IdentificationDocInfo { get; set; }

        /// <summary>
        /// Путь до файла в папке с распакованным пакетом
        /// </summary>
        [JsonPropertyName("sourceOfFileToCheck")]
        public string SourceOfFileToCheck { get; set; }

        /// <summary>
        /// Провайдер файла
        /// </summary>
        [JsonPropertyName("documentProviderType")]
        [JsonConverter(typeof(Enum.Support.StringEnumConverter<SourceFileProviderType>))]
        public SourceFileProviderType DocumentProviderType { get; set; }

        /// <summary>
        /// Информация о версии и хеше проверок для пакета
        /// </summary>
        [JsonPropertyName("checkersSettings")]
        public DocumentInfo.CheckerSettings.CheckersSettings CheckersSettings { get; set; }
    }

    /// <summary>
    /// Идентификатор вида документов
    /// </summary>
    public class IdentificationDocInfo
    {
        /// <summary>
        /// Техническая информация: сторона сделки
        /// </summary>
        [JsonPropertyName("departmentTypeCode")]
        public int? DepartmentTypeCode { get; set; }

        /// <summary>
        /// Тип документооборота
        /// </summary>
        [JsonPropertyName("docCircTypeCode")]
        public int? DocCircTypeCode { get; set; }

        /// <summary>
        /// Тип сделки
        /// </summary>
        [JsonPropertyName("transactionTypeCode")]
        public int? TransactionTypeCode { get; set; }

        /// <summary>
        /// Код типа документа
        /// </summary>
        [JsonPropertyName("docTypeCode")]
        public int? DocTypeCode { get; set; }
    }
}
