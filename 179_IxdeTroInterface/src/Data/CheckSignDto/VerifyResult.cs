/*
 * Immutable results of a signature check: VerifyResult holds the signers and an optional sign
 * time, and each Signer pairs a certificate with whether its signature checked out.
 */
using System;
using System.Collections.Generic;
using IxdeTro.Interface.Data.InternalAbstract;

namespace IxdeTro.Interface.Data.CheckSignDto
{
    /// <summary>
    /// Результат проверки подписи: подписанты и время подписи (null, если его нет).
    /// </summary>
    public interface IVerifyResult
    {
        IEnumerable<ISigner> Signers { get; }

        DateTime? SignTime { get; }
    }

    public interface ISigner
    {
        X509Certificate2Tx SignerCert { get; }

        bool IsValidSign { get; }
    }

    public class Signer : ISigner
    {
        public Signer(X509Certificate2Tx signerCert, bool isValidSign)
        {
            SignerCert = signerCert;
            IsValidSign = isValidSign;
        }

        public X509Certificate2Tx SignerCert { get; }

        public bool IsValidSign { get; }
    }

    public class VerifyResult : IVerifyResult
    {
        /// <summary>
        /// signTime is optional and stays null unless it is passed; signers is stored as passed,
        /// and a null value is not rejected.
        /// </summary>
        public VerifyResult(IEnumerable<ISigner> signers, DateTime? signTime = null)
        {
            Signers = signers;
            SignTime = signTime;
        }

        /// <summary>
        /// Get-only, so the property is set once in the constructor.
        /// </summary>
        public IEnumerable<ISigner> Signers { get; }

        public DateTime? SignTime { get; }
    }
}
