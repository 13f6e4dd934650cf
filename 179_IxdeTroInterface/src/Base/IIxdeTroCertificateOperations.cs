/*
 * Certificate contract: open stores, build an X509Certificate2Tx from raw or Base64 public-key
 * data, create validators, pull certificates and signer records out of signature streams, and
 * check revocation.
 */
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using IxdeTro.Interface.Data;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Interface.Models.Validators;

namespace IxdeTro.Interface.Base
{
    /// <summary>
    /// Операции с сертификатами: хранилища, создание из данных, проверки, сертификаты из подписи.
    /// </summary>
    public interface IIxdeTroCertificateOperations
    {
        ITxCertStore OpenStore(StoreLocation storeLocation, string storeName = "My");

        X509Certificate2Tx CreateCertByPublicKey(byte[] value);

        X509Certificate2Tx CreateCertByPublicKeyBase64(string value);

        IX509CertificateTx2Validator CreateValidator(CommonValidatorParams parameters);

        IX509CertificateTx2Validator CreateValidatorForReenroll(ReenroleValidatorParams parameters);

        /// <summary>
        /// The validator is optional here and defaults to null.
        /// </summary>
        IEnumerable<X509Certificate2Tx> GetCertsInfoFromSign(Stream signData, IX509CertificateTx2Validator validator = null);

        /// <summary>
        /// revocationMode takes the standard X509RevocationMode values NoCheck, Online and Offline.
        /// </summary>
        bool ValidateCrl(X509Certificate2Tx certificate, X509RevocationMode revocationMode);

        IEnumerable<ISignerInfo> GetSignersInfoFromPkcs7Sign(Stream signData);
    }
}
