using System.Collections.Generic;
using System.IO;
using CryptoOperations.Interface.Enum;
using CryptoOperations.Interface.Sup;


namespace CryptoOperations.Interface.Base
{
    /// <summary>
    /// All overloads write their output into signedData. With ClassicalAttach the output carries
    /// the content. With ClassicalDetach it carries only the signature, so the content or its hash
    /// must be kept to check it later. ByHash and Xml are the other SignFormat values. The
    /// IEnumerable overloads sign with several certificates in one call. SignSoap takes
    /// ISignSoapSupInfo instead of a bare lookup. IdBody names the element to sign, Actor may be an
    /// empty string, and CertInf finds the signing certificate. Its collection overload applies
    /// several such signatures to one envelope. Every form has an IAdditCryptoParam overload for
    /// context settings.
    /// </summary>
    public interface ICryptoOperationsSign
    {
        /// <summary>
        /// Подписать контент
        /// </summary>
        /// <param name="signFormat">Формат контейнера подписи</param>
        /// <param name="contentToSign">Контент, подлежащий подписанию</param>
        /// <param name="signedData">Баинарный контент с добавленной (присоединенной) либо отсоединенной подписью</param>
        /// <param name="certInfo">Данные для запроса сертификата</param>
        void Sign(SignFormat signFormat, Stream contentToSign, Stream signedData, ICertFindParam certInfo);

        /// <summary>
        ///  Подписать контент, с дополнительным классом для задания параметров получения сертификата подписи
        /// </summary>
        /// <param name="signFormat">Формат контейнера подписи</param>
        /// <param name="contentToSign">Контент, подлежащий подписанию</param>
        /// <param name="signedData">Баинарный контент с добавленной (присоединенной) либо отсоединенной подписью</param>
        /// <param name="certInfo">Данные для запроса сертификата</param>
        /// <param name="additCryptoParams">Дополнительные параметры</param>
        void Sign(SignFormat signFormat, Stream contentToSign, Stream signedData, ICertFindParam certInfo, IAdditCryptoParam additCryptoParams);

        /// <summary>
        /// Подписать контент
        /// </summary>
        /// <param name="signFormat">Формат контейнера подписи</param>
        /// <param name="contentToSign">Контент, подлежащий подписанию</param>
        /// <param name="signedData">Баинарный контент с добавленной (присоединенной) либо отсоединенной подписью</param>
        /// <param name="certsInfo">Данные для запроса сертификата</param>
        void Sign(SignFormat signFormat, Stream contentToSign, Stream signedData,
            IEnumerable<ICertFindParam> certsInfo);

        /// <summary>
        /// Подписать контент, с дополнительным классом для задания параметров получения сертификата подписи
        /// </summary>
        /// <param name="signFormat">Формат контейнера подписи</param>
        /// <param name="contentToSign">Контент, подлежащий подписанию</param>
        /// <param name="signedData">Баинарный контент с добавленной (присоединенной) либо отсоединенной подписью</param>
        /// <param name="certsInfo">Данные для запроса сертификата</param>
        /// <param name="additCryptoParams">Дополнительные параметры</param>
        void Sign(SignFormat signFormat, Stream contentToSign, Stream signedData,
            IEnumerable<ICertFindParam> certsInfo, IAdditCryptoParam additCryptoParams);

        /// <summary>
        ///  Подписать сопверт
        /// </summary>
        /// <param name="contentToSign">Контент, подлежащий подписанию</param>
        /// <param name="signedData">Баинарный контент с добавленной (присоединенной) либо отсоединенной подписью</param>
        /// <param name="certsInfo">Данные для запроса сертификата</param>
        public void SignSoap(Stream contentToSign, Stream signedData, ISignSoapSupInfo certsInfo);

        /// <summary>
        ///  Подписать сопверт, с дополнительным классом для задания параметров получения сертификата подписи
        /// </summary>
        /// <param name="contentToSign">Контент, подлежащий подписанию</param>
        /// <param name="signedData">Баинарный контент с добавленной (присоединенной) либо отсоединенной подписью</param>
        /// <param name="certsInfo">Данные для запроса сертификата</param>
        /// <param name="additCryptoParams">Дополнительные параметры</param>
        public void SignSoap(Stream contentToSign, Stream signedData, ISignSoapSupInfo certsInfo,
            IAdditCryptoParam additCryptoParams);

        /// <summary>
        ///  Множественное пописание сопверта (массив доп. данных по сертификатам)
        /// </summary>
        /// <param name="contentToSign">Контент, подлежащий подписанию</param>
        /// <param name="signedData">Баинарный контент с добавленной (присоединенной) либо отсоединенной подписью</param>
        /// <param name="certsInfo">Данные для запроса сертификата</param>
        public void SignSoap(Stream contentToSign, Stream signedData, IEnumerable<ISignSoapSupInfo> certsInfo);

        /// <summary>
        ///  Множественное пописание сопверта (массив доп. данных по сертификатам), с дополнительным классом для задания параметров получения сертификата подписи
        /// </summary>
        /// <param name="contentToSign">Контент, подлежащий подписанию</param>
        /// <param name="signedData">Баинарный контент с добавленной (присоединенной) либо отсоединенной подписью</param>
        /// <param name="certsInfo">Данные для запроса сертификата</param>
        /// <param name="additCryptoParams">Дополнительные параметры</param>
        public void SignSoap(Stream contentToSign, Stream signedData, IEnumerable<ISignSoapSupInfo> certsInfo,
            IAdditCryptoParam additCryptoParams);
    }
}
