/*
 * Produces PKCS#7 signatures by passing content streams or a precomputed hash to the injected sign
 * helper. Each signing method validates the certificate before its try block, so certificate
 * errors reach the caller unwrapped. Failures inside the helper are logged and wrapped in
 * IxdeTroException with SIGNED_HASH_NATIVE_ERROR.
 */
using System;
using System.Collections.Generic;
using System.IO;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Extensions;
using IxdeTro.Helper;
using IxdeTro.Interface;
using IxdeTro.Interface.Data.ReenroleManager;
using IxdeTro.Interface.Exceptions;
using IxdeTro.InternalInterfaces;

namespace IxdeTro.CryptoProviders.SignOperations
{
    internal class IxdeTroSignPkcs7 : IIxdeTroSignPkcs7
    {
        private readonly ISignHelper _signHelper;
        private readonly ILoggerAdapter _logger;

        public IxdeTroSignPkcs7(ISignHelper signHelper, ILoggerAdapter logger)
        {
            _signHelper = signHelper;
            _logger = logger;
        }

        public void Sign(Stream contentToSign, Stream signedData, X509Certificate2Tx certificate, bool Attached = false)
        {
            certificate.CheckCertificate(nameof(certificate), _logger);

            try
            {
                // The Attached flag goes to MrSignEx unchanged; its default is false.
                _signHelper.MrSignEx(contentToSign, signedData, certificate, Attached);
            }
            catch (Exception e)
            {
                throw LoggerHelper.LogException(new IxdeTroException(e, ErrorCodes.SIGNED_HASH_NATIVE_ERROR,
                        $"Ошибка при подписи данных [{e}]"), _logger);
            }
        }

        /// <summary>
        /// Signing with several certificates always logs and throws IxdeTroException with
        /// NATIVE_UNSUPPORTED, whatever the arguments.
        /// </summary>
        public void Sign(Stream contentToSign, Stream signedData, IEnumerable<X509Certificate2Tx> certificates, bool Attached = false)
        {
            throw LoggerHelper
               .LogException(new IxdeTroException(ErrorCodes.NATIVE_UNSUPPORTED), _logger);
        }

        public void SignAttachByCategory(Stream contentToSign, Stream signedData, X509Certificate2Tx certificate,CspParams cspParams = null)
        {
            certificate.CheckCertificate(nameof(certificate), _logger);

            try
            {
                // Works like Sign, except that the attach flag is always true and the optional CSP
                // parameters, which may be null, are forwarded to the helper.
                _signHelper.MrSignEx(contentToSign, signedData, certificate,true, cspParams);
            }
            catch (Exception e)
            {
                throw LoggerHelper.LogException(new IxdeTroException(e, ErrorCodes.SIGNED_HASH_NATIVE_ERROR,
                        $"Ошибка при подписи данных [{e}]"), _logger);
            }
        }

        public void SignByHash(byte[] contentHash, Stream signedData, X509Certificate2Tx certificate)
        {
            certificate.CheckCertificate(nameof(certificate), _logger);

            try
            {
                // Signs a hash that was computed beforehand, without reading any content. The hash
                // bytes go to MrSignByHash as they are, with no length or algorithm check at this
                // level.
                _signHelper.MrSignByHash(contentHash, signedData, certificate);
            }
            catch (Exception e)
            {
                throw LoggerHelper.LogException(new IxdeTroException(e, ErrorCodes.SIGNED_HASH_NATIVE_ERROR,
                        $"Ошибка при подписи данных [{e}]"), _logger);
            }
        }
    }
}
