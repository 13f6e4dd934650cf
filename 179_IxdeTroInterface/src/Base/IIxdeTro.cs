/*
 * Top-level crypto contract that hands out operation groups for hashing, signing, sign checks,
 * encryption, decryption, CRLs, reenrollment and certificate work, plus direct entry points for
 * stores, CSP version and validators.
 */
using System.Security.Cryptography.X509Certificates;
using IxdeTro.Interface.Crl;
using IxdeTro.Interface.Crypt.DecryptOperations;
using IxdeTro.Interface.Crypt.EncryptOperations;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Interface.Enums;
using IxdeTro.Interface.Models.Validators;
using IxdeTro.Interface.ReenroleManager;
using IxdeTro.Interface.Support;

namespace IxdeTro.Interface.Base
{
    /// <summary>
    /// Криптосервис: подпись, проверка подписи, шифрование, хэширование, хранилища, CRL и перевыпуск.
    /// </summary>
    public interface IIxdeTro
    {
        IIxdeTroHash Hash { get; }
        IIxdeTroSign Sign { get; }
        IIxdeTroVerifySign VerifySign { get; }
        IIxdeTroEncrypt Encrypt { get; }
        IIxdeTroDecrypt Decrypt { get; }
        ITxCrlManager CrlManager { get; }
        ITxReenroleManager ReenroleManager { get; }
        IIxdeTroCertificateOperations IxdeTroCertificateOperations { get; }

        /// <summary>
        /// Same signature as IIxdeTroCertificateOperations.OpenStore; storeName defaults to "My",
        /// the personal store name in Windows certificate stores.
        /// </summary>
        ITxCertStore OpenStore(StoreLocation storeLocation, string storeName = "My");

        ICspVersion GetCspVersion(CspType cspType = CspType.Default);

        IX509CertificateTx2Validator CreateValidator(CommonValidatorParams parameters);

        IX509CertificateTx2Validator CreateValidatorForReenroll(ReenroleValidatorParams parameters);

        /// <summary>
        /// Unlike the certificate-operations variant, this one accepts an optional validator, which
        /// is null by default.
        /// </summary>
        X509Certificate2Tx CreateCertByPublicKeyBase64(string value, IX509CertificateTx2Validator validator = null);
    }
}
