using System;

namespace CryptoOperations.Models.Sup
{
    /// <summary>
    /// Класс информации о проеренной подписи и сертификате
    /// </summary>
    public class SignInfo : Interface.Sup.ISignInfo
    {
        /// <summary>
        /// Ок ли проверка сертификата
        /// </summary>
        public bool CertValid { get; set; }
        /// <summary>
        /// Ок ли проверка подписи
        /// </summary>
        public bool SgnValid { get; set; }
        /// <summary>
        /// Имя владельца сертификата подписанта
        /// </summary>
        public string SgnCn { get; set; }
        /// <summary>
        /// Дата/время проверки подписи
        /// </summary>
        public DateTime SgnDt { get; set; }
        /// <summary>
        /// Отпечаток сертификата подписанта
        /// </summary>
        public string SgnCertThumb { get; set; }
        /// <summary>
        /// Текст ошибки проверки подписи при ее наличии
        /// </summary>
        public string ErrorMsg { get; set; }
        /// <summary>
        /// Базу64 значение тела публичного ключа
        /// </summary>
        public string PublicKeyBodyInBase64 { get; set; }

        /// <summary>
        /// Положительный ли результат подписи в целом
        /// </summary>
        public bool SignOk { get => CertValid && SgnValid; }
    }
}
