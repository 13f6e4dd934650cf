/*
 * Encrypts a source stream into a destination stream for a list of certificates through a native
 * provider context. Arguments are checked first, and bad ones are thrown as logged
 * TxArgumentException. A verify-only provider context is then acquired, and the handle, both
 * streams and the certificate list are handed to ICryptHelper.Encrypt, which does the actual work.
 * Any failure after the checks is rethrown as IxdeTroException.
 */
namespace IxdeTro.CryptoProviders.CryptOperations
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Security.Cryptography;
    using System.Security.Cryptography.X509Certificates;
    using Interface.Crypt.EncryptOperations;
    using Interface.Data;
    using Interface.Data.InternalAbstract;
    using Interface.Exceptions;
    using InternalInterfaces;
    using Helper;
    using Helper.Static;
    using Helper.StreamHelper;

    #region Namespace

#region P/Invoke
using NativeLibs.Interfaces;
using NativeLibs.Interfaces.Handles;
using NativeLibs.Interfaces.CommonObject;
using NativeLibs.Interfaces.CommonObject.Enums;
#endregion
    #endregion

    using global::NativeLibs;

    internal class IxdeTroEncryptPkcs7 : IIxdeTroEncryptPkcs7
    {
        private readonly ITxCryptoNativeApi _cryptoNativeApi;
        private readonly ICryptHelper _cryptHelper;
        private readonly ITxCryptoTokenLogon _tokenLogon;
        private readonly ILoggerAdapter _logger;

        public IxdeTroEncryptPkcs7(ITxCryptoNativeApi cryptoNativeApi, ICryptHelper cryptHelper, ITxCryptoTokenLogon tokenLogon, ILoggerAdapter logger)
        {
            _cryptoNativeApi = cryptoNativeApi;
            _cryptHelper = cryptHelper;
            _tokenLogon = tokenLogon;
            _logger = logger;
        }

        /// <summary>
        /// The argument checks run before the try block, so their TxArgumentException reaches the
        /// caller unwrapped. Only what happens inside the try is wrapped.
        /// </summary>
        public void Encrypt(Stream sourceData, Stream encrData, IEnumerable<X509Certificate2Tx> certificates)
        {
            _logger.LogInfo("Шифрование данных");
            // Logged before validation, so a null certificate sequence is logged as an empty list
            // instead of throwing.
            _logger.LogInfo("Отпечатки сертификатов: " + string.Join(", ", certificates?.Select(s => s.Thumbprint) ?? Enumerable.Empty<string>()));

            #region Проверка входных данных
            if (!StreamChecker.CheckStreamForWorkWithLength(sourceData))
                throw new TxArgumentException(nameof(sourceData)).LogException(_logger);

            if (!StreamChecker.CheckStreamForWork(encrData))
                throw new TxArgumentException(nameof(encrData)).LogException(_logger);

            if (certificates == null)
                throw new TxArgumentException(nameof(certificates)).LogException(_logger);

            // Materialized once, so the sequence is enumerated a single time and the same list
            // serves the emptiness check and the helper.
            var certificatesList = certificates.ToList();
            if (!certificatesList.Any())
                throw new TxArgumentException(nameof(certificates)).LogException(_logger);
            #endregion

            try
            {
                SafeCryptProvHandle provHandle = new SafeCryptProvHandle();
                // Asks for a verify-only context with no container or provider name, using
                // provider type 75 and the token logon object. On failure it raises
                // CryptoProviderNotFoundException carrying the native last error.
                if (!_cryptoNativeApi.CryptAcquireContext(ref provHandle,
                    null,
                    null,
                    75,
                    CryptAcquireContextFlags.CRYPT_VERIFYCONTEXT,
                    _tokenLogon))
                    throw new Interface.Exceptions.CryptoProviderNotFoundException(_cryptoNativeApi.GetLastError).LogException(_logger);

                // The helper only borrows the handle; the using block releases it once encryption
                // returns or throws.
                using (provHandle)
                {
                    _cryptHelper.Encrypt(sourceData, encrData, provHandle, certificatesList);
                }
            }
            #region Обработка исключений
            catch (Exception ex)
            {
                // Every failure after validation, including a missing provider, surfaces as
                // IxdeTroException with the original kept as inner exception.
                throw new IxdeTroException(ex, ErrorCodes.IxdeTroCryptException, $"Ошибка при шифровании данных [{ex}]").LogException(_logger);
            }
            #endregion
        }
    }
}
