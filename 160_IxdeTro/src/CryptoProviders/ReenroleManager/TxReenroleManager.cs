/*
 * Front end for reenrollment work on local crypto providers and hardware tokens. The native API,
 * token logon, certificate factory and helpers are injected once and passed to short-lived worker
 * objects that do the actual work. Storage listing, token certificate lookup and container
 * deletion call the native API directly or through StoragesInfoHelper. Request creation,
 * installation, duplication and backup run inside try blocks, so callers get a logged
 * IxdeTroException that holds the worker's exception as its inner exception.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using NativeLibs.Interfaces;
using NativeLibs.Interfaces.CommonObject;
using NativeLibs.Interfaces.Handles;
using IxdeTro.Extensions;
using IxdeTro.Helper;
using IxdeTro.Helper.ReenroleManager;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Interface.Data.ReenroleManager;
using IxdeTro.Interface.Enums;
using IxdeTro.Interface.Exceptions;
using IxdeTro.Interface.ReenroleManager;
using IxdeTro.InternalInterfaces;
using IxdeTro.Model;
using IxdeTro.Model.ReenroleManager;
using ICertRequestResult = IxdeTro.Interface.Data.ReenroleManager.ICertRequestResult;

namespace IxdeTro.CryptoProviders.ReenroleManager
{
    /// <summary>
    /// Each operation builds its helper on call and wraps any failure in a IxdeTroException
    /// with an operation-specific code.
    /// </summary>
    internal class TxReenroleManager : ITxReenroleManager
    {
        private readonly ITxCryptoNativeApi _cryptoNativeApi;
        private readonly ITxCryptoTokenLogon _tokenLogon;
        private readonly IX509CertificateFactory _certFactory;
        private readonly ICryptHelper _cryptHelper;
        private readonly ICrossCryptoContainerNameEnquirer _crossCryptoContainerNameEnquirer;
        private readonly ILoggerAdapter _logger;

        public TxReenroleManager(ITxCryptoNativeApi cryptoNativeApi,
            ITxCryptoTokenLogon tokenLogon,
            IX509CertificateFactory certFactory,
            ICryptHelper cryptHelper,
            ICrossCryptoContainerNameEnquirer nameEnquirer,
            ILoggerAdapter logger)
        {
            _cryptoNativeApi = cryptoNativeApi;
            _tokenLogon = tokenLogon;
            _certFactory = certFactory;
            _cryptHelper = cryptHelper;
            _crossCryptoContainerNameEnquirer = nameEnquirer;
            _logger = logger;
        }

        /// <summary>
        /// ???????? ?????????? ? ?????????
        /// </summary>
        public IEnumerable<IStorageInfo> GetStoragesInfo(CspType localCspType)
        {
            // Local provider storages come first and token storages follow, so Default yields only
            // tokens.
            var listStorages = new List<StorageInfo>();
            var helper = new StoragesInfoHelper(_cryptoNativeApi, _tokenLogon);
            if (localCspType != CspType.Default)
            {
                // ???? ??????? ???? ??? ???? ????????? ???????????
                helper.AddStoragesForCspType(listStorages, localCspType);
            }
            helper.AddTokenStorages(listStorages);

            return listStorages;
        }

        /// <summary>
        /// ??????? ??????????, ?????? ??????? ? ???????? ?? SlotId ? TokenType
        /// </summary>
        public X509Certificate2Tx FindExistingCertificateInToken(ITokenInfo tokenInfo)
        {
            // Only the slot and token type are copied into the native struct used for the lookup.
            var tInfo = new NativeLibs.Interfaces.CommonObject.CommonStructure.TokenInfo
            {
                SlotId = tokenInfo.SlotId,
                TokenType = tokenInfo.TokenType
            };
            // Only the token's first certificate is read, and an invalid context is treated as no
            // certificate, giving null rather than an exception.
            var certContext = _cryptoNativeApi.GetFirstTokenCertificate(ref tInfo);
            if (certContext.IsInvalid)
            {
                // ??? ??????????
                return null;
            }
            return _certFactory.Create(certContext);
        }

        /// <summary>
        /// ???????? ????????? ?? ???????? (??? ???? ? ???????, ??? ? ? ?????????)
        /// </summary>
        /// <param name="cspType">??? ????????????</param>
        /// <param name="containerName">??? ??????????</param>
        public void DeleteContainerFromCsp(CspType cspType, string containerName)
        {
            // The container name is passed through ParseContainerName before it reaches the
            // provider.
            var (providerType, providerName) = ReenrollManagerHelper.TranslateCryptoProviderCategory(cspType);
            var cryptoContainerName = ReenrollManagerHelper.ParseContainerName(containerName);
            var hProv = new SafeCryptProvHandle();
            // Deletion is tried first in the user keyset and then with MachineKeyset; the
            // exception is thrown only when both attempts fail, and it carries the last error from
            // the second attempt.
            if (!_cryptoNativeApi.CryptAcquireContext(ref hProv,
                    cryptoContainerName,
                    providerName,
                    providerType,
                    CryptAcquireContextFlags.DeleteKeyset,
                    _tokenLogon))
            {
                if (!_cryptoNativeApi.CryptAcquireContext(ref hProv,
                    cryptoContainerName,
                    providerName,
                    providerType,
                    CryptAcquireContextFlags.DeleteKeyset | CryptAcquireContextFlags.MachineKeyset,
                    _tokenLogon))
                {
                    throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.ZalneTroDeletionError,
                    "Не удалось удалить контейнер " + containerName + " криптопровайдера",
                    _cryptoNativeApi.GetLastError),
                        _logger);
                }
            }
            // Releases the handle filled by whichever delete call succeeded.
            hProv.Dispose();
        }

        /// <summary>
        /// ?????? ?????????? ?? ????????? ?????????
        /// </summary>
        /// <param name="requestParams">?????????? ???????? ?? ??????????</param>
        public ICertRequestResult CreateCertificateRequest(CertRequestParams requestParams)
        {
            try
            {
                var certReqCreator = new CertRequestCreator(_cryptoNativeApi, _tokenLogon, _logger);
                // CertRequestCreator serves local-provider requests; the token overload below uses
                // TokenCertRequestCreator.
                return certReqCreator.CreateCertificateRequest(requestParams);
            }
            catch(Exception exception)
            {
                // Every exception, including a IxdeTroException from the creator, is
                // rewrapped as TxSignFailed, and its full text is embedded in the message.
                throw LoggerHelper.LogException(new IxdeTroException(exception, ErrorCodes.TxSignFailed, $"Ошибка при создании запроса сертификата [{exception}]"), _logger);
            }
        }

        /// <summary>
        /// ?????? ?????????? ?? ????????? ?????
        /// </summary>
        /// <param name="requestParams">?????????? ???????? ?? ?????????? ?? ?????</param>
        public IShortCertRequestResult CreateCertificateRequest(TokenCertRequestParams requestParams)
        {
            try
            {
                // Token request errors, including TxLocalContextNotFound from the creator, lose
                // their own code and are rewrapped with the same TxSignFailed code and message as
                // in the local overload.
                var certReqCreator = new TokenCertRequestCreator(_cryptoNativeApi, _tokenLogon, _logger);
                return certReqCreator.CreateCertificateRequest(requestParams);
            }
            catch (Exception exception)
            {
                throw LoggerHelper.LogException(new IxdeTroException(exception, ErrorCodes.TxSignFailed, $"Ошибка при создании запроса сертификата [{exception}]"), _logger);
            }
        }

        /// <summary>
        /// ???????? ???????????? ?? ???????? ?????
        /// </summary>
        /// <param name="installParams">?????????? ?????????? ?????????</param>
        public void InstallCertificate(InstallCertificateParams installParams)
        {
            // The name is checked before the try, so a missing or empty name comes out as
            // TxArgumentException rather than being rewrapped as an installation error.
            if (string.IsNullOrEmpty(installParams.ContainerName))
            {
                throw LoggerHelper.LogException(
                    new TxArgumentException(nameof(installParams.ContainerName)),
                    _logger);
            }
            try
            {
                var installCertHelper = new InstallCertificateHelper(_cryptoNativeApi, _tokenLogon, _certFactory, _logger);
                // A null TokenInfo selects installation through CryptoAPI containers; any non-null
                // TokenInfo selects installation onto the token.
                if (installParams.TokenInfo == null)
                {
                    installCertHelper.InstallCertificateCryptoApi(installParams);
                }
                else
                {
                    installCertHelper.InstallCertificateToken(installParams);
                }
            }
            catch (Exception exception)
            {
                throw LoggerHelper.LogException(
                    new IxdeTroException(exception, ErrorCodes.TxCertificateInstallationErr,
                    $"Ошибка при установке сертификата [{exception}]"),
                     _logger);
            }
        }

        /// <summary>
        /// ?????? ????????? ?????????? ?????????
        /// </summary>
        /// <param name="createDublParams">?????????? ???????? ??????????</param>
        public string CreateContainerDublicate(CreateContainerDublicateParams createDublParams)
        {
            try
            {
                // Returns the string produced by the duplicate creator; its errors become
                // ZalneTroCloneError.
                var containerDublicateCreator = new ContainerDublicateCreator(_cryptoNativeApi, _tokenLogon, _cryptHelper, _logger);
                return containerDublicateCreator.CreateContainerDublicate(createDublParams);
            }
            catch(Exception exception)
            {
                throw LoggerHelper.LogException(new IxdeTroException(exception, ErrorCodes.ZalneTroCloneError,
                    $"Ошибка при создании дубликата контейнера [{exception}]"), _logger);
            }
        }

        /// <summary>
        /// ???????? ?????? ??????????
        /// </summary>
        /// <param name="backupKeyParams">?????????? ???????? ??????????</param>
        public void BackupKey(BackupKeyParams backupKeyParams)
        {
            try
            {
                // Of these workers, only the backup helper also receives the cross container name
                // enquirer.
                var backupHelper = new BackupKeyHelper(_cryptoNativeApi, _tokenLogon, _cryptHelper, _crossCryptoContainerNameEnquirer, _logger);
                backupHelper.BackupKey(backupKeyParams);
            }
            catch (Exception exception)
            {
                // Backup failures use the same code as duplication, ZalneTroCloneError.
                throw LoggerHelper.LogException(new IxdeTroException(exception, ErrorCodes.ZalneTroCloneError,
                    $"Ошибка при бэкапе контейнера [{exception}]"), _logger);
            }
        }
    }
}
