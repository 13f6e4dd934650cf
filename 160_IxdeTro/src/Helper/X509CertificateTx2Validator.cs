/*
 * Checks a certificate against the switches in CommonValidatorParams. TryValidate calls Validate,
 * which returns null on success or the message of the first failed check. The checks run in this
 * order: validity period, GOST key, private key, self-sign check, chain, revocation. A failure is
 * logged with the thumbprint. The reenroll subclass runs the same checks with its own parameter
 * type.
 */
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using IxdeTro.Helper.Static;
using IxdeTro.Interface;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Interface.Models.Validators;
using IxdeTro.InternalInterfaces;

namespace IxdeTro.Helper
{
    /// <summary>
    /// Проверяет сертификат по выбранным в параметрах проверкам; первая не пройденная дает ошибку.
    /// </summary>
    internal class X509CertificateTx2Validator : IX509CertificateTx2Validator
    {
        /// <summary>
        /// Public key algorithm OIDs beginning with this prefix count as GOST.
        /// </summary>
        private const string GostOidPrefix = "1.2.643.";

        private readonly ICryptHelper _cryptHelper;
        private readonly CommonValidatorParams _parameters;
        private readonly ILoggerAdapter _logger;

        public X509CertificateTx2Validator(ICryptHelper cryptHelper, CommonValidatorParams parameters, ILoggerAdapter logger)
        {
            _cryptHelper = cryptHelper;
            _parameters = parameters;
            _logger = logger;
        }

        /// <summary>
        /// A null error means every enabled check passed.
        /// </summary>
        public bool TryValidate(X509Certificate2Tx certificate, out string error)
        {
            error = Validate(certificate);
            if (error == null)
                return true;

            _logger.LogInfo($"Сертификат {certificate?.Thumbprint} не прошел проверку: {error}");
            return false;
        }

        private string Validate(X509Certificate2Tx certificate)
        {
            // A null, disposed or invalid-handle certificate fails whatever the parameters say.
            if (certificate == null || certificate.IsDisposed || certificate.InnerHandle.IsInvalid)
                return "Сертификат не задан";

            var certPtr = certificate.InnerHandle.DangerousGetHandle();

            if (_parameters.CheckTimeValidity)
            {
                // DateTime.Now is compared with NotBefore and NotAfter using strict inequalities,
                // so the exact boundary moments still pass.
                var now = DateTime.Now;
                if (now < certificate.NotBefore || now > certificate.NotAfter)
                    return "Срок действия сертификата не наступил или истек";
            }

            // A missing algorithm OID is treated as an empty string and so fails this check.
            if (_parameters.OnlyGost &&
                !(certificate.GetCertInfo().SubjectPublicKeyInfo.Algorithm.pszObjId ?? string.Empty).StartsWith(GostOidPrefix))
                return "Ключ сертификата не ГОСТ";

            if (_parameters.ValidatePrivateKey && !_cryptHelper.CertCheckPrivateKey(certPtr))
                return "У сертификата нет закрытого ключа";

            if (_parameters.CheckSelfSign && !_cryptHelper.CheckCertForNotSignByHimSelft(certificate.GetCertContext().pCertInfo))
                return "Ключ сертификата не предназначен для подписи";

            if (_parameters.CheckChain && !_cryptHelper.CheckChainForCert(certPtr))
                return "Не удалось построить цепочку сертификатов";

            if (_parameters.CheckCrl && IsRevoked(certificate))
                return "Сертификат отозван";

            return null;
        }

        /// <summary>
        /// Builds a chain with online revocation checking. The result of Build is ignored and only
        /// a Revoked status counts, so other chain errors do not fail this check.
        /// </summary>
        private static bool IsRevoked(X509Certificate2 certificate)
        {
            using var chain = new X509Chain();
            chain.ChainPolicy.RevocationMode = X509RevocationMode.Online;
            chain.Build(certificate);
            return chain.ChainStatus.Any(status => status.Status == X509ChainStatusFlags.Revoked);
        }
    }

    /// <summary>
    /// Проверка сертификата, выбираемого для перевыпуска.
    /// </summary>
    internal class X509CertificateTx2ValidatorForReenroll : X509CertificateTx2Validator
    {
        /// <summary>
        /// ReenroleValidatorParams is passed to the base constructor as CommonValidatorParams, so
        /// the same checks are driven by its switches.
        /// </summary>
        public X509CertificateTx2ValidatorForReenroll(ICryptHelper cryptHelper, ReenroleValidatorParams parameters, ILoggerAdapter logger)
            : base(cryptHelper, parameters, logger)
        {
        }
    }
}
