using System.Collections.Generic;
using IxdeTro.Interface.Support.CertInfo;

namespace IxdeTro.Model.CertInfo
{
    /// <summary>
    /// Обертка для ICertificates
    /// </summary>
    internal class StoredCertificates : IStoredCertificates
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public StoredCertificates()
        {
            // Starts with an empty list so callers can add to it without a null check.
            Certificates = new List<ICertInfo>();
        }

        /// <summary>
        /// Перечень сертификатов
        /// </summary>
        public List<ICertInfo> Certificates { get; set; }
    }
}
