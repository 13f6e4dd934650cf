/*
 * Installs a certificate for an existing private key in one of two ways: through CryptoAPI for a
 * software container, or by writing it to a hardware token. On the CryptoAPI path, the
 * certificate's public key is first matched against the container's key. The certificate is then
 * linked to the container through a key-provider property, added to the personal "My" system
 * store, and written into the container key. On the token path, nothing happens if a certificate
 * with the same thumbprint is already on the token. Otherwise it is written to the key with the
 * given identifier, and all other token objects may then be deleted. Each token step acquires its
 * own provider handle for the slot.
 */
using System;
using NativeLibs.Interfaces;
using NativeLibs.Interfaces.CommonObject;
using NativeLibs.Interfaces.CommonObject.CommonStructure;
using NativeLibs.Interfaces.Enums;
using NativeLibs.Interfaces.Handles;
using IxdeTro.Extensions;
using IxdeTro.Helper;
using IxdeTro.Helper.Static;
using IxdeTro.Helper.ReenroleManager;
using IxdeTro.Interface.Data.ReenroleManager;
using IxdeTro.InternalInterfaces;

namespace IxdeTro.CryptoProviders.ReenroleManager
{
    class InstallCertificateHelper
    {
        /// <summary>
        /// The encoding value is passed to CertComparePublicKeyInfo, and the property id is passed
        /// to CertSetCertificateContextProperty for the key-provider information.
        /// </summary>
        const int X509Pkcs7Encoding = 0x00010001;
        const int CertKeyProvInfoPropId = 2;

        readonly ITxCryptoNativeApi _cryptoNativeApi;
        readonly ITxCryptoTokenLogon _tokenLogon;
        readonly IX509CertificateFactory _certFactory;
        readonly ILoggerAdapter _logger;

        public InstallCertificateHelper(ITxCryptoNativeApi cryptoNativeApi, ITxCryptoTokenLogon tokenLogon, IX509CertificateFactory certFactory, ILoggerAdapter logger)
        {
            _cryptoNativeApi = cryptoNativeApi;
            _tokenLogon = tokenLogon;
            _certFactory = certFactory;
            _logger = logger;
        }
        /// <summary>
        /// The steps depend on their order. The certificate is linked to the container and stored
        /// only after its public key has matched the container's key, and it is written into the
        /// container last.
        /// </summary>
        public void InstallCertificateCryptoApi(InstallCertificateParams installParams)
        {
            installParams.Certificate.CheckCertificate("Certificate", _logger);
            var parsedContainerName = installParams.ContainerName.ParseContainerName();

            var param = installParams.LocalProvider.TranslateCryptoProviderCategory();
            var providerType = param.ProviderType;
            var providerName = param.ProviderName;

            // The same flag value is used to open the container and is also stored in dwFlags of
            // the key-provider information, so later lookups use the same key set.
            var dedFlags = installParams.StoreLocation == System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine
                ? (uint)CryptAcquireContextFlags.CRYPT_MACHINE_KEYSET
                : (uint)CryptAcquireContextFlags.None;
            if (!_cryptoNativeApi.CryptAcquireContext(out var provider, parsedContainerName, providerName, providerType, dedFlags, _tokenLogon))
                throw new Interface.Exceptions.IxdeTroException(Interface.Exceptions.ErrorCodes.OpenContainerError, $"Не удалось открыть контейнер {parsedContainerName} для получения публичного ключа", _cryptoNativeApi.GetLastError).LogException(_logger);
            using (provider)
            {
                var certPubKey = installParams.Certificate.GetCertInfo().SubjectPublicKeyInfo;
                // The PIN is set on the provider before the public key is read, and the same
                // provider is later used to write the certificate into the container.
                _cryptoNativeApi.CryptSetProvParam(provider, CryptProvParam.PP_SIGNATURE_PIN, installParams.Password.EncodeToNativeAscii(), 0);
                // The retainer keeps the memory behind containerPubKey alive until the comparison
                // has finished, and frees it when the block ends.
                using (var dedBlockRetainer = new SignHashHelper.HeapBlockRetainer())
                {
                    var containerPubKey = ReenrollManagerHelper.GetPublicKeyInfo(_cryptoNativeApi, provider, dedBlockRetainer, _logger);
                    if (!_cryptoNativeApi.CertComparePublicKeyInfo(X509Pkcs7Encoding, ref certPubKey, ref containerPubKey))
                        throw new Interface.Exceptions.IxdeTroException(Interface.Exceptions.ErrorCodes.OpenContainerError, "Публичный ключ в контейнере не соответствует ключу в сертификате", _cryptoNativeApi.GetLastError).LogException(_logger);
                }
                // These allocations hold the strings whose pointers go into CRYPT_KEY_PROV_INFO.
                // They are disposed at the end of the method, after the property has been set.
                using var containerNamePin = new SafeLocalAllocHandle(parsedContainerName);
                using var providerNamePin = new SafeLocalAllocHandle(providerName);
                var containerProvInfo = new CRYPT_KEY_PROV_INFO
                {
                    pwszContainerName = containerNamePin.DangerousGetHandle(),
                    pwszProvName = providerNamePin.DangerousGetHandle(),
                    dwProvType = providerType,
					dwKeySpec = (int)CryptKeySpec.AT_KEYEXCHANGE,
					cProvParam = 0,
					dwFlags = (int)dedFlags,
					rgProvParam = IntPtr.Zero
				};
                // The key-provider information points the certificate context at the container and
                // its AT_KEYEXCHANGE key. This link is made before the context is added to the
                // store.
                if (!_cryptoNativeApi.CertSetCertificateContextProperty(installParams.Certificate.InnerHandle.DangerousGetHandle(), CertKeyProvInfoPropId, 0, ref containerProvInfo))
                    throw new Interface.Exceptions.IxdeTroException(Interface.Exceptions.ErrorCodes.InstallCertError, $"Не удалось установить ссылку на закрытый ключ в сертификат", _cryptoNativeApi.GetLastError).LogException(_logger);
                // The personal "My" store is opened in the system location that matches
                // StoreLocation.
                var storeLocation = installParams.StoreLocation == System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine ? CommonConst.CERT_SYSTEM_STORE_LOCAL_MACHINE : CommonConst.CERT_SYSTEM_STORE_CURRENT_USER;
                var storeHandlePtr = _cryptoNativeApi.CertOpenStore(CommonConst.CERT_STORE_PROV_SYSTEM, 0, IntPtr.Zero, storeLocation, "My");
                if (storeHandlePtr.Equals(IntPtr.Zero))
                    throw new Interface.Exceptions.OpenCertStoreException(_cryptoNativeApi.GetLastError).LogException(_logger);
                using (var storeHandle = new StoreHandle(storeHandlePtr))
                {
                    // CERT_STORE_ADD_REPLACE_EXISTING makes a repeated install replace the stored
                    // certificate instead of failing.
                    if (!_cryptoNativeApi.CertAddCertificateContextToStore(storeHandle.DangerousGetHandle(), installParams.Certificate.InnerHandle.DangerousGetHandle(), CommonConst.CERT_STORE_ADD_REPLACE_EXISTING, IntPtr.Zero))
                        throw new Interface.Exceptions.IxdeTroException(Interface.Exceptions.ErrorCodes.AddCertificateError, "Не удалось добавить сертификат в хранилище \"Личные\"", _cryptoNativeApi.GetLastError).LogException(_logger);
                    AddCertificateToContainer(provider, installParams.Certificate);
                }
            }
        }

        /// <summary>
        /// The certificate's raw encoded bytes are stored on the container's exchange key, so the
        /// container itself also holds the certificate.
        /// </summary>
        void AddCertificateToContainer(SafeCryptProvHandle provider, Interface.Data.InternalAbstract.X509Certificate2Tx certificate)
        {
            if (!_cryptoNativeApi.CryptGetUserKey(provider, CryptKeySpec.AT_KEYEXCHANGE, out var keyHandle))
                throw new Interface.Exceptions.IxdeTroException(Interface.Exceptions.ErrorCodes.UserKeyError, $"Не удалось получить закрытый ключ", _cryptoNativeApi.GetLastError).LogException(_logger);
            using (keyHandle)
            {
                if (!_cryptoNativeApi.CryptSetKeyParam(keyHandle, CryptGetKeyParamFlags.KP_CERTIFICATE, certificate.RawData, 0))
                    throw new Interface.Exceptions.IxdeTroException(Interface.Exceptions.ErrorCodes.InstallCertError, $"Не удалось записать сертификат в контейнер", _cryptoNativeApi.GetLastError).LogException(_logger);
            }
        }

        /// <summary>
        /// Unlike the CryptoAPI path, the token path uses the raw text before "||" as the key
        /// identifier and does not pass it through ParseContainerName. When the certificate is
        /// already present, the method returns early and RemoveOtherFromToken has no effect.
        /// </summary>
        public void InstallCertificateToken(InstallCertificateParams installParams)
        {
            installParams.Certificate.CheckCertificate("Certificate", _logger);
            if (CheckAlreadyInstalled(installParams.TokenInfo, installParams.Certificate))
                return;
            var parsedContainerName = installParams.ContainerName;
            var dedInd = parsedContainerName.IndexOf("||");
            if (dedInd != -1)
                parsedContainerName = parsedContainerName[..dedInd];

            WriteCertificateToToken(installParams, parsedContainerName);
            // Other objects are deleted only after the write has succeeded, because
            // WriteCertificateToToken throws on failure.
            if (installParams.RemoveOtherFromToken)
            {
                DeleteObjectsExceptForOne(installParams, parsedContainerName);
            }
        }

        /// <summary>
        /// Certificates are matched by thumbprint with an ordinal, case-sensitive string
        /// comparison.
        /// </summary>
        private bool CheckAlreadyInstalled(Interface.Data.InternalAbstract.ITokenInfo tokenInfo, Interface.Data.InternalAbstract.X509Certificate2Tx certificate)
        {
            // Only SlotId and TokenType are copied into a new TokenInfo, which is passed by
            // reference to the native call.
            var tokenInfoTemp = new TokenInfo
            {
                SlotId = tokenInfo.SlotId,
                TokenType = tokenInfo.TokenType
            };
            using var store = _cryptoNativeApi.OpenSingleTokenStore(ref tokenInfoTemp);
            if (store.IsInvalid)
                throw new Interface.Exceptions.OpenCertStoreException(_cryptoNativeApi.GetLastError).LogException(_logger);
            IntPtr currCertContext = _cryptoNativeApi.CertEnumCertificatesInStore(store.DangerousGetHandle(), IntPtr.Zero);
            while (!currCertContext.Equals(IntPtr.Zero))
            {
                // Проверяем Thumbprint
                using (var tmpCert = _certFactory.Create(_cryptoNativeApi.CertDuplicateCertificateContext(currCertContext)))
                {
                    if (string.Equals(tmpCert.Thumbprint, certificate.Thumbprint))
                    {
                        // The loop leaves before the enumeration finishes, so the current context
                        // is freed here. When the loop ends normally, the enumeration call itself
                        // frees the last context.
                        _cryptoNativeApi.CertFreeCertificateContext(currCertContext);
                        return true;
                    }
                }
                // Passing the current context gets the next certificate, and IntPtr.Zero ends the
                // loop.
                currCertContext = _cryptoNativeApi.CertEnumCertificatesInStore(store.DangerousGetHandle(), currCertContext);
            }
            return false;
        }

        private void WriteCertificateToToken(InstallCertificateParams installParams, string containerName)
        {
            TokenInfo tokenInfoTemp = new ()
            {
                SlotId = installParams.TokenInfo.SlotId,
                TokenType = installParams.TokenInfo.TokenType
            };
            SafeCryptProvHandle provider = default;
            var retCode = _cryptoNativeApi.TokenAcquireContext(ref provider, ref tokenInfoTemp, _tokenLogon);
            if (!retCode)
                throw new Interface.Exceptions.IxdeTroException(Interface.Exceptions.ErrorCodes.OpenContainerError, "Не удалось найти криптопровайдера, возможно не вставлен токен", _cryptoNativeApi.GetLastError).LogException(_logger);
            using (provider)
            {
                // The key must already exist on the token under this identifier, otherwise nothing
                // is written.
                if (!_cryptoNativeApi.TokenFindKeyById(provider, containerName))
                    throw new Interface.Exceptions.IxdeTroException(Interface.Exceptions.ErrorCodes.UserKeyError, $"Не найден ключ с указанным идентификатором ({containerName})", _cryptoNativeApi.GetLastError).LogException(_logger);

                if (!_cryptoNativeApi.TokenInstallCertificate(provider, containerName, installParams.Certificate.InnerHandle.DangerousGetHandle()))
                    throw new Interface.Exceptions.IxdeTroException(Interface.Exceptions.ErrorCodes.AddCertificateError, "Не удалось добавить сертификат в хранилище", _cryptoNativeApi.GetLastError).LogException(_logger);
            }
        }
        /// <summary>
        /// A separate provider is acquired for the slot, and the object named containerName is the
        /// one kept on the token.
        /// </summary>
        private void DeleteObjectsExceptForOne(InstallCertificateParams installParams, string containerName)
        {
            var tokenInfoTemp = new TokenInfo()
            {
                SlotId = installParams.TokenInfo.SlotId,
                TokenType = installParams.TokenInfo.TokenType
            };
            SafeCryptProvHandle provider = default;
            var retCode = _cryptoNativeApi.TokenAcquireContext(ref provider, ref tokenInfoTemp, _tokenLogon);
            if (!retCode)
                throw new Interface.Exceptions.IxdeTroException(Interface.Exceptions.ErrorCodes.OpenContainerError, "Не удалось найти криптопровайдера, возможно не вставлен токен", _cryptoNativeApi.GetLastError).LogException(_logger);
            using (provider)
            {
                if (!_cryptoNativeApi.TokenDeleteObjectsExceptForOne(provider, containerName))
                    throw new Interface.Exceptions.IxdeTroException(Interface.Exceptions.ErrorCodes.TokenObjectDeleteError, "Не удалось удалить элементы в хранилище токена", _cryptoNativeApi.GetLastError).LogException(_logger);
            }
        }
    }
}
