using System;

namespace RalleTro.WELTERIX.Common.Configuration
{
    /// <summary>
    /// Настройки проверки документов на хранение в ЭП и хранение в базе
    /// </summary>
    public enum DocumentTypeValidationMode
    {
        /// <summary>
        /// Все пакеты с документом сохраняются
        /// </summary>
        None = 0,

        /// <summary>
        /// Не сохраняются пакеты с документом
        /// </summary>
        ReadOnly = 1,

        /// <summary>
        /// Пакеты с документом не принимаются
        /// </summary>
        Disable = 2
    }

    /// <summary>
    /// Modes grow stricter from None to Disable: None saves every package, ReadOnly does not save
    /// them, and Disable does not accept them.
    /// </summary>
    public interface IDocumentTypeValidationSetting
    {
        /// <summary>
        /// creationDate can be null, and the nullable result of TryGetDocumentDateFromFileName fits
        /// this parameter directly.
        /// </summary>
        DocumentTypeValidationMode DocumentTypeMode(string fileName, string documentType, DateTime? creationDate);

        /// <summary>
        /// Returns null instead of throwing when the file name yields no date.
        /// </summary>
        DateTime? TryGetDocumentDateFromFileName(string fileName);
    }
}
