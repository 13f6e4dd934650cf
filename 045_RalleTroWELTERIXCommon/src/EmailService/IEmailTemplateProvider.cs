using System;

namespace RalleTro.WELTERIX.Common.EmailService
{
    /// <summary>
    /// Both GetEmailTemplate overloads take the same template type, and the Guid overload adds a
    /// custom template id. Inline images are not part of the returned string and come back as file
    /// paths from a separate call.
    /// </summary>
    public interface IEmailTemplateProvider
    {
        /// <summary>
        /// Обработать указанный template своим обработчиком по умолчанию
        /// </summary>
        /// <param name="templateType">Тип template'а</param>
        /// <returns>Готовый письмо</returns>
        string GetEmailTemplate(EmailTemplateType templateType);

        /// <summary>
        /// Обработать указанный template с указанным кастомным id template'а
        /// </summary>
        /// <param name="templateType">Тип template'а</param>
        /// <param name="customTemplateId">Кастомный template id</param>
        /// <returns>Готовый письмо</returns>
        string GetEmailTemplate(EmailTemplateType templateType, Guid customTemplateId);

        /// <summary>
        /// Получить абсолютный путь к указанному изображению в сетевом хранилище.
        /// </summary>
        /// <param name="image">Тип изображения с настройкой расположения файла</param>
        /// <returns>Абсолютный путь к файлу</returns>
        string GetEmailInlineImagePath(EmailInlineImages image);
    }
}
