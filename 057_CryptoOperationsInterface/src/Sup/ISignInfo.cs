using System;

namespace CryptoOperations.Interface.Sup
{
    /// <summary>
    /// Result for one signature. SignOk is documented as true only when CertValid and SgnValid are
    /// both true. CertValid covers trust and integrity of the certificate. The meaning of SgnValid
    /// and ErrorMsg depends on whether the format returns a file.
    /// </summary>
    public interface ISignInfo
    {
        /// <summary>
        /// Результат проверки сертификата подписи 
        /// (доверие и целостность сертификата)
        /// </summary>
        bool CertValid { get;}

        /// <summary>
        /// результат проверки цельности подписи (для формата не подразумевающего возврат файла)
        /// </summary>
        bool SgnValid { get; }

        /// <summary>
        /// содержимое общепринятого имени сертификата подписи
        /// </summary>
        string SgnCn { get; }


        /// <summary>
        /// Дата совершения подписи
        /// </summary>
        DateTime SgnDt { get; }


        /// <summary>
        /// отпечаток сертификата подписи
        /// </summary>
        string SgnCertThumb { get; }

        /// <summary>
        /// информация об ошибках при проверке цельности подписи (для формата не подразумевающего возврат файла)
        /// или сертификата в цепочке (для формата с возвратом файла)
        /// </summary>
        string ErrorMsg { get; }

        /// <summary>
        /// Открытый ключ сертификата в base64
        /// </summary>
        string PublicKeyBodyInBase64 { get; }

        /// <summary>
        /// Подпись валидна (CertValid и SgnValid равны true)
        /// </summary>
        bool SignOk { get; }
    }
}
