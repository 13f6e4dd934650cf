using System;

namespace CryptoOperations.Models.Sup
{
    /// <summary>
    /// Класс возвращаемой информации о сертификате
    /// Время всё в UTC
    /// </summary>
    public class CertInfo : Interface.Sup.ICertInfo
    {
        /// <summary>
        /// None of these properties validate input; any may stay null, and nothing keeps NotBefore
        /// earlier than NotAfter.
        /// </summary>
        public string Cn { get; set; }
        public string O { get; set; }
        public string Inn { get; set; }
        public string SerialNumber { get; set; }
        /// <summary>
        /// Per the class summary this and NotAfter hold UTC, but the setter does not check
        /// DateTime.Kind, so callers must convert before assigning.
        /// </summary>
        public DateTime NotBefore { get; set; }
        public DateTime NotAfter { get; set; }
        public string Issuer { get; set; }
        public string Thumb { get; set; }
        /// <summary>
        /// The Root fields are set independently of Thumb, SerialNumber and Cn; nothing here ties
        /// them to the same chain or requires both groups to be filled.
        /// </summary>
        public string RootThumb { get; set; }
        public string RootSerialNumber { get; set; }
        public string RootCn { get; set; }
        public string RnsFss { get; set; }
        /// <summary>
        /// Расширеннное назначение ключа сертификата
        /// </summary>
        public string Eku { get; set; }
        /// <summary>
        /// Фамилия владельца
        /// </summary>
        public string SurName { get; set; }
        /// <summary>
        /// Имя
        /// </summary>
        public string GivenName { get; set; }
        /// <summary>
        /// Страна/регион
        /// </summary>
        public string Country { get; set; }
        /// <summary>
        /// Регион
        /// </summary>
        public string State { get; set; }
        /// <summary>
        /// Населенный пункт
        /// </summary>
        public string Locality { get; set; }
        /// <summary>
        /// Улица
        /// </summary>
        public string Street { get; set; }
        /// <summary>
        /// Подразделение
        /// </summary>
        public string Ou { get; set; }
        /// <summary>
        /// Должность
        /// </summary>
        public string Title { get; set; }
        /// <summary>
        /// ОГРН
        /// </summary>
        public string Ogrn { get; set; }
        /// <summary>
        /// СНИЛС
        /// </summary>
        public string Snils { get; set; }
        /// <summary>
        /// Сертификат является ФЛ сертификатом 63
        /// </summary>
        public bool IsFL63Cert { get; set; }
        /// <summary>
        /// Базу64 значение тела публичного ключа
        /// </summary>
        public string PublicKeyBodyInBase64 { get; set; }
        /// <summary>
        /// Oid публичного ключа
        /// </summary>
        public string PublicKeyOid { get; set; }
        /// <summary>
        /// E-mail владельца
        /// </summary>
        public string Email { get; set; }
        /// <summary>
        /// Полное имя владельца
        /// </summary>
        public string CnReal { get; set; }
        /// <summary>
        /// Имя владельца с обратной сортировкой, отделенное пробелом
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Отчество
        /// </summary>
        public string MiddleName { get; set; }
    }
}
