using System;

namespace CommonHandler.Interface.DocCircInfo.Models
{
    /// <summary>
    ///     Информация об одной подписи документа
    /// </summary>
    public class SignInfo
    {
        /// <summary>
        ///     Информация о владельце ключа
        /// </summary>
        public string Subject { get; set; }

        /// <summary>
        ///     Отпечаток сертификата
        /// </summary>
        public string Thumbprint { get; set; }

        /// <summary>
        ///     Дата истечения сертификата
        /// </summary>
        public DateTime NotAfter { get; set; }

        /// <summary>
        ///     Является ли подпись валидной
        /// </summary>
        public bool IsValid { get; set; }

        /// <summary>
        ///     UTC дата и время подписания документа
        /// </summary>
        public DateTime? DateOfSign { get; set; }
    }
}
