using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using IxdeTro.Interface.Crl.Entities;

namespace IxdeTro.Interface.Crl
{
    /// <summary>
    /// Списки отзыва: адреса из сертификата, загрузка и разбор.
    /// </summary>
    public interface ITxCrlManager
    {
        /// <summary>
        /// Первый загрузившийся список из перечня адресов; null, если не загрузился ни один.
        /// </summary>
        CrlData GetCrlRawDataByUrls(IEnumerable<string> urls);

        /// <summary>
        /// Разобранный список отзыва; null, если данные не разбираются.
        /// </summary>
        X509Crl2 GetCrlByBin(byte[] crlData);

        /// <summary>
        /// Адреса точек распространения CRL; null, если их нет.
        /// </summary>
        IEnumerable<string> GetCrlUrlsByCertificate(X509Certificate2 cert);
    }
}
