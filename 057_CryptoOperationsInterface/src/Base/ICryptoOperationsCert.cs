using CryptoOperations.Interface.Sup;
using System;
using System.IO;


namespace CryptoOperations.Interface.Base
{
    /// <summary>
    /// Most members come in pairs: the overload with IAdditCryptoParam passes context settings,
    /// such as which store to read, and the shorter one omits them. AddCertToStore takes the
    /// certificate either as a stream or as a byte array. GetCertificateInfoFromCpCrypto looks a
    /// certificate up by thumbprint string only.
    /// </summary>
    public interface ICryptoOperationsCert
    {
        /// <summary>
        /// Получить набор сертификатов из хранилища
        /// </summary>
        ICertsData GetCertificatesFromStore();

        /// <summary>
        /// Получить набор сертификатов из хранилища
        /// </summary>
        ICertsData GetCertificatesFromStore(IAdditCryptoParam additCryptoParam);

        /// <summary>
        /// Получить полную информацию по сертификату из крипто среды
        /// </summary>
        /// <param name="thumb"></param>
        /// <returns></returns>
        ICertInfo GetCertificateInfoFromCpCrypto(string thumb);

        /// <summary>
        /// Получить тип сертификата
        /// </summary>
        Enum.CertType GetCertType(ICertFindParam certInfo);

        /// <summary>
        /// Получить тип сертификата
        /// </summary>
        Enum.CertType GetCertType(ICertFindParam certInfo, IAdditCryptoParam additCryptoParam);

        /// <summary>
        /// Добавление сертификата в хранилище
        /// </summary>
        /// <param name="certInfo"></param>
        /// <returns></returns>
        bool AddCertToStore(Stream certInfo);

        /// <summary>
        /// Добавление сертификата в хранилище
        /// </summary>
        /// <param name="certInfo"></param>
        /// <returns></returns>
        bool AddCertToStore(byte[] certInfo);

        /// <summary>
        /// Получить открытый ключ сертификата (тело без битового признака)
        /// </summary>
        /// <param name="certFindParam"></param>
        /// <returns></returns>
        byte[] GetCertPublicKey(ICertFindParam certFindParam);

        /// <summary>
        /// Получить открытый ключ сертификата (тело без битового признака)
        /// </summary>
        /// <param name="certFindParam"></param>
        /// <returns></returns>
        byte[] GetCertPublicKey(ICertFindParam certFindParam, IAdditCryptoParam additCryptoParam);
    }
}
