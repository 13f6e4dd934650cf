using OnlineMK.Models.Common.DocumentInfo;
using OnlineMK.Models.Common.DocumentInfo.CheckerSettings;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MK.Interface.Models
{
    /// <summary>
    /// GetPackageDescInfo must cope with a null or empty DocsToValidate. DocumentBatch returns a
    /// message for each case instead of throwing.
    /// </summary>
    public interface IDocumentBatch
    {
        /// <summary>
        /// Документы для отправки на обработку
        /// </summary>
        IEnumerable<Document> DocsToValidate { get; set; }

        /// <summary>
        /// настройки для модулей для проверокм
        /// </summary>
        CheckersSettings CheckersSettings { get; set; }

        /// <summary>
        /// Выполняем ли запрос не из бросайкраша
        /// </summary>
        bool IsNativeCall { get; set; }

        /// <summary>
        /// Отправляем ли на сервер МК online
        /// </summary>
        bool UseMkOnline { get; set; }

        /// <summary>
        /// Информация о пакете проверки
        /// </summary>
        string GetPackageDescInfo { get; }
    }
}
