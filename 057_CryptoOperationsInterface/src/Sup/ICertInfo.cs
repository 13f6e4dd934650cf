using System;

namespace CryptoOperations.Interface.Sup
{
    /// <summary>
    /// Информация о сертификате
    /// </summary>
    public interface ICertInfo
    {
        /// <summary>
        /// Информация о сертификате
        /// </summary>
        string Cn { get; set; }

        /// <summary>
        /// Общепринятое имя
        /// </summary>
        string O { get; set; }

        /// <summary>
        /// ИНН
        /// </summary>
        string Inn { get; set; }

        /// <summary>
        /// Серийный номер
        /// </summary>
        string SerialNumber { get; set; }

        /// <summary>
        /// Дата начала
        /// </summary>
        DateTime NotBefore { get; set; }

        /// <summary>
        /// Дата окончания
        /// </summary>
        DateTime NotAfter { get; set; }

        /// <summary>
        /// Издатель
        /// </summary>
        string Issuer { get; set; }

        /// <summary>
        /// Отпечаток сертификата
        /// </summary>
        string Thumb { get; set; }

        /// <summary>
        /// Отпечаток сертификата удостоверяющего центра
        /// </summary>
        string RootThumb { get; set; }

        /// <summary>
        /// Серийный номер сертификата УЦ
        /// </summary>
        string RootSerialNumber { get; set; }

        /// <summary>
        /// Общепринятое имя сертификата УЦ
        /// </summary>
        string RootCn { get; set; }

        /// <summary>
        /// Код ФСС из сертификата 
        /// </summary>
        string RnsFss { get; set; }

        /// <summary>
        /// Предназначение сертификата
        /// </summary>
        string Eku { get; set; }

        /// <summary>
        /// Фамилия
        /// </summary>
        string SurName { get; set; }

        /// <summary>
        /// Имя и Отчество
        /// </summary>
        string GivenName { get; set; }

        /// <summary>
        /// Информация о сертификате
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// Отчество
        /// </summary>
        string MiddleName { get; set; }

        /// <summary>
        /// Страна
        /// </summary>
        string Country { get; set; }

        /// <summary>
        /// Регион
        /// </summary>
        string State { get; set; }

        /// <summary>
        /// Населенный пункт
        /// </summary>
        string Locality { get; set; }

        /// <summary>
        /// Улица
        /// </summary>
        string Street { get; set; }

        /// <summary>
        /// Отдел
        /// </summary>
        string Ou { get; set; }

        /// <summary>
        /// Должность
        /// </summary>
        string Title { get; set; }

        /// <summary>
        /// ОГРН
        /// </summary>
        string Ogrn { get; set; }

        /// <summary>
        /// СНИЛС
        /// </summary>
        string Snils { get; set; }

        /// <summary>
        /// Сертификат ФНС 63 версии
        /// </summary>
        bool IsFL63Cert { get; set; }

        /// <summary>
        /// Открытый ключ сертификата, в base64
        /// </summary>
        string PublicKeyBodyInBase64 { get; set; }

        /// <summary>
        /// OID открытого ключа
        /// </summary>
        string PublicKeyOid { get; set; }

        /// <summary>
        /// E-mail
        /// </summary>
        string Email { get; set; }

        /// <summary>
        /// Свойство для поиска сертификата по общественному имени с учетом возможных различий в Unicode
        /// для представления кириллических символов
        /// </summary>
        string CnReal { get; set; }
    }
}
