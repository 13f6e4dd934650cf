/*
 * Declares lookup and import operations on the system certificate store. Every search method takes
 * an optional IX509CertificateTx2Validator, null by default, through which a caller-defined check
 * can be applied to the certificates found. Apart from the store itself, the interface reads
 * signer certificates out of a signature stream and recipient infos out of an encrypted stream.
 */
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using IxdeTro.Interface.Data;
using IxdeTro.Interface.Data.InternalAbstract;

namespace IxdeTro.Interface
{
    /// <summary>
    /// Системное хранилище сертификатов.
    /// </summary>
    public interface ITxCertStore
    {
        IEnumerable<X509Certificate2Tx> GetAllCertificates(IX509CertificateTx2Validator validator = null);

        IEnumerable<X509Certificate2Tx> Find(X509FindType findType, object findValue, IX509CertificateTx2Validator validator = null);

        X509Certificate2Tx FindByThumb(string thumb, IX509CertificateTx2Validator validator = null);

        X509Certificate2Tx FindBySerialNumber(string serialNumber, IX509CertificateTx2Validator validator = null);

        X509Certificate2Tx FindByPublicKeyBase64(string value, IX509CertificateTx2Validator validator = null);

        void Add(X509Certificate2Tx certificate);

        void AddCertificate(X509Certificate2Tx certificate);

        /// <summary>
        /// Reads certificates from the signature stream rather than from the store, and still takes
        /// the optional validator.
        /// </summary>
        IEnumerable<X509Certificate2Tx> GetCertsInfoFromSign(Stream signData, IX509CertificateTx2Validator validator = null);

        IEnumerable<IRecipientInfo> GetRecipientInfo(Stream encryptedContent);

        string GetPrivateKeyStoreName(X509Certificate2Tx certificate);
    }
}
