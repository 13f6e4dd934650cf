using System;

namespace OnlineMkProxy.CommonInterfaces.BaseTypes.Exc
{
    /// <summary>
    /// Ошибка валидации. Не указано имя файла
    /// </summary>
    public class FileNameIsNullException : ArgumentException
    {
        /// <summary>
        /// Имя файла не указано для одного из документов
        /// </summary>
        public FileNameIsNullException(
            Guid fileId
            ) : base($"У переданного файла с id [{fileId}] не задано имя файла")
        {
        }
    }
}
