/*
 * Exposes certificate operations built on injected helpers. It builds certificates from a byte
 * array or a Base64 string, opens certificate stores, creates validators, reads certificates and
 * signer details from signed messages, and checks revocation. Revocation checking takes one of two
 * routes. On Windows the platform chain engine does the check. On other platforms the code walks
 * the chain and looks up each element's serial number in a CRL fetched through the CRL manager.
 * Failures in the signature readers and in the revocation check are logged and rethrown as
 * IxdeTroException with an operation-specific error code, with the original exception kept as the
 * inner one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using NativeLibs.Interfaces;
using NativeLibs.Interfaces.CommonObject;
using NativeLibs.Interfaces.CommonObject.CommonStructure;
using NativeLibs.Interfaces.Handles;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Extensions;
using IxdeTro.Helper;
using IxdeTro.Helper.Static;
using IxdeTro.Helper.StreamHelper;
using IxdeTro.Interface;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Crl;
using IxdeTro.Interface.Data;
using IxdeTro.Interface.Enums;
using IxdeTro.Interface.Exceptions;
using IxdeTro.Interface.Models.Validators;
using IxdeTro.InternalInterfaces;

// ReSharper disable InconsistentNaming

namespace IxdeTro.CryptoProviders
{
    internal class IxdeTroCertificateOperations : IIxdeTroCertificateOperations
    {
        private readonly ICryptHelper _cryptHelper;
        private readonly IX509CertificateFactory _certFactory;
        private readonly ITxCrlManager _crlManager;
        private readonly ITxCryptoNativeApi _nativeApi;

        private readonly ILoggerAdapter _logger;
        private readonly IStoreHelper _storeHelper;

        public IxdeTroCertificateOperations(ICryptHelper cryptHelper, ITxCryptoNativeApi nativeApi,
           IStoreHelper storeHelper, IX509CertificateFactory certFactory, ITxCrlManager crlManager, ILoggerAdapter logger)
        {
            _cryptHelper = cryptHelper;
            _nativeApi = nativeApi;
            _storeHelper = storeHelper;
            _certFactory = certFactory;
            _crlManager = crlManager;
            _logger = logger;
        }


        /// <summary>
        /// Each call builds a new TxCertStore from the shared native API and helpers. storeName
        /// defaults to "My", the current user's or machine's personal store depending on
        /// storeLocation.
        /// </summary>
        public ITxCertStore OpenStore(StoreLocation storeLocation, string storeName = "My")
        {
            return new TxCertStore(storeLocation, storeName, _nativeApi, _storeHelper, _cryptHelper, _logger);
        }

        public X509Certificate2Tx CreateCertByPublicKey(byte[] value)
        {
            return _storeHelper.GetX509Certificate2(value);
        }

        public IX509CertificateTx2Validator CreateValidator(CommonValidatorParams parameters)
        {
            return new X509CertificateTx2Validator(_cryptHelper, parameters, _logger);
        }

        public IEnumerable<X509Certificate2Tx> GetCertsInfoFromSign(Stream signData, IX509CertificateTx2Validator validator = null)
        {
            try
            {
                // Rewinds the stream so the message is read from its first byte. A stream that
                // cannot seek throws here, and that exception is wrapped with
                // PkcsStore_VerifySignature_ERROR like any other failure.
                signData.Position = 0;
                return _storeHelper.GetCertsInfoFromStoreMsg(signData, validator);
            }
            catch (Exception e)
            {
                throw LoggerHelper.LogException(new IxdeTroException(e, ErrorCodes.PkcsStore_VerifySignature_ERROR,
                    $"Ошибка при обработке подписи [{e}]"), _logger);
            }
        }

        public X509Certificate2Tx CreateCertByPublicKeyBase64(string value)
        {
            return _storeHelper.GetX509Certificate2(value);
        }

        public IX509CertificateTx2Validator CreateValidatorForReenroll(ReenroleValidatorParams parameters)
        {
            return new X509CertificateTx2ValidatorForReenroll(_cryptHelper, parameters, _logger);
        }

        public bool ValidateCrl(X509Certificate2Tx certificate, X509RevocationMode revocationMode)
        {
            // The certificate check runs before the try, so anything it throws reaches the caller
            // without the REVOCATION_CHECK_CRL_ERROR wrapper.
            certificate.CheckCertificate(nameof(certificate), _logger);

            try
            {
                using var x509Chain = new X509Chain();

                // On Windows the platform builds the chain and checks revocation with the caller's
                // mode. The result is false only if some chain status is Revoked or
                // RevocationStatusUnknown. Other statuses, such as UntrustedRoot, still give true,
                // and so does an empty status list.
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    x509Chain.ChainPolicy.RevocationMode = revocationMode;
                    x509Chain.Build(certificate);
                    return x509Chain.ChainStatus.All(q =>
                        q.Status is not (X509ChainStatusFlags.Revoked or X509ChainStatusFlags.RevocationStatusUnknown));
                }

                // Here the chain is built with NoCheck only to list its elements, and the
                // revocationMode argument is not consulted; ValidateCertCrl decides revocation
                // instead.
                x509Chain.ChainPolicy.RevocationMode = X509RevocationMode.NoCheck;
                x509Chain.Build(certificate);
                // If no elements came back, only the certificate itself is looked up in its CRL.
                if (x509Chain.ChainElements.Count == 0)
                {
                    return ValidateCertCrl(certificate);
                }

                // В случае иерархичной структуры выполняем проверку всех сертификатов в цепочке.
                foreach (var chainElement in x509Chain.ChainElements)
                {
                    // Stops at the first element whose serial number appears in its CRL. For a
                    // leaf, intermediate and root chain, a listed intermediate gives false even
                    // when the leaf is not listed.
                    if (!ValidateCertCrl(chainElement.Certificate))
                    {
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                // A RevocationCheckException raised by ValidateCertCrl also ends up here and
                // becomes the inner exception.
                throw LoggerHelper.LogException(new IxdeTroException(ex, ErrorCodes.REVOCATION_CHECK_CRL_ERROR,
                    $"Ошибка при проверке CRL [{ex}]"), _logger);
            }
        }

        /// <summary>
        /// Returns true when the certificate's serial number is absent from its CRL. A certificate
        /// for which the manager returns no URL list counts as not revoked. URLs that yield no CRL
        /// data raise RevocationCheckException.
        /// </summary>
        private bool ValidateCertCrl(X509Certificate2 certificate)
        {
            // Получить список URL-адресов для проверки отзыва сертификата
            var crlUrls = _crlManager.GetCrlUrlsByCertificate(certificate);
            if (crlUrls == null)
            {
                return true;
            }

            var crlData = _crlManager.GetCrlRawDataByUrls(crlUrls);

            if (crlData == null)
            {
                throw LoggerHelper.LogException(
                    new RevocationCheckException("Не удалось получить список отозванных сертификатов"), _logger);
            }

            var crl = _crlManager.GetCrlByBin(crlData.RawData);

            // The lookup key is X509Certificate2.SerialNumber, a hexadecimal string, so it matches
            // only entries keyed in that same text form.
            return !crl.X509CrlEntries.ContainsKey(certificate.SerialNumber);
        }

        public IEnumerable<ISignerInfo> GetSignersInfoFromPkcs7Sign(Stream signData)
        {
            try
            {
                // The three using declarations dispose the helper, then the store handle, then the
                // message handle when the method exits, in reverse order of declaration.
                using var cryptMsgHandle = _storeHelper.LoadMsgAndGetMsgHandleToDecode(signData);
                using var storeHandle = _storeHelper.GetStoreHandleFromMsg(cryptMsgHandle);

                using var checkSignHelper = new CheckSignHelper(_nativeApi, storeHandle, cryptMsgHandle,
                    _certFactory, _logger);
                return checkSignHelper.GetSigners();

            }
            catch (Exception e)
            {
                throw LoggerHelper.LogException(new IxdeTroException(e, ErrorCodes.PkcsStore_VerifySignature_ERROR,
                    $"Ошибка при обработке подписи [{e}]"), _logger);
            }
        }
    }
}
