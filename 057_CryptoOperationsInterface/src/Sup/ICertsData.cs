using System.Collections.Generic;

namespace CryptoOperations.Interface.Sup
{
    /// <summary>
    /// Данные по сертификатам из архива
    /// </summary>
    public interface ICertsData
    {
        /// <summary>
        /// Информаци о сертификатах
        /// </summary>
        IEnumerable<ICertInfo> CertInfos { get; }
    }
}
