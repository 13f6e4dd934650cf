using CryptoOperations.Interface.Sup;
using System.Collections.Generic;

namespace CryptoOperations.Models.Sup
{
    ///<summary>
    ///Результат извлечения информации 
    ///о сертификатах в пачке подписи ГОСТ Р 7.0.97-2016
    ///</summary>
    public class CertsData:ICertsData
    {
        /// <summary>
        /// Информация о сертификате в пачке
        /// </summary>
        public IEnumerable<ICertInfo> CertInfos { get=> _certInfos; }
        
        /// <summary>
        /// Добавление информации о сертификате
        /// </summary>
        /// <param name="certInfo"></param>
        public void AddCertInfo(ICertInfo certInfo)
        {
            // Keeps insertion order and accepts nulls and duplicates unchecked.
            _certInfos.Add(certInfo);
        }

        /// <summary>
        /// Created with the object, so CertInfos is never null and is simply empty until the first
        /// AddCertInfo call.
        /// </summary>
        List<ICertInfo> _certInfos = new List<ICertInfo>();
    }
}
