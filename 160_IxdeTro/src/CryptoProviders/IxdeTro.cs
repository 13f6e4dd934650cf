/*
 * Exposes this library's cryptographic operations through one object: hash, sign, verify, encrypt,
 * decrypt, CRL, reenroll and certificate operation objects are injected and returned unchanged as
 * properties. It also builds certificate stores and validators on demand and reads the name and
 * version of a cryptographic provider. OpenStore and the validator factories pass the shared
 * helpers and logger into each new object. GetCspVersion talks to the native provider API
 * directly. It acquires a verify-only context, reads the provider name and version, and wraps any
 * failure in an IxdeTroException.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using NativeLibs.Interfaces;
using NativeLibs.Interfaces.CommonObject;
using NativeLibs.Interfaces.CommonObject.CommonStructure;
using NativeLibs.Interfaces.Enums;
using NativeLibs.Interfaces.Handles;
using IxdeTro.Helper;
using IxdeTro.Helper.ReenroleManager;
using IxdeTro.Helper.Static;
using IxdeTro.Interface;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Crl;
using IxdeTro.Interface.Crypt.DecryptOperations;
using IxdeTro.Interface.Crypt.EncryptOperations;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Interface.Enums;
using IxdeTro.Interface.Exceptions;
using IxdeTro.Interface.Models.Validators;
using IxdeTro.Interface.ReenroleManager;
using IxdeTro.Interface.Support;
using IxdeTro.InternalInterfaces;
using IxdeTro.Model;

namespace IxdeTro.CryptoProviders
{
    /// <summary>
    /// Holds no mutable state of its own, so stores and validators created from one instance share
    /// only the injected helpers and logger.
    /// </summary>
    internal class IxdeTro : IIxdeTro
    {
        private readonly ICryptHelper _cryptHelper;
        private readonly ITxCryptoNativeApi _cryptoNativeApi;
        /// <summary>
        /// Only OpenStore uses this API, passing it to each TxCertStore. The provider queries in
        /// GetCspVersion go through _cryptoNativeApi.
        /// </summary>
        private readonly ITxCryptoNativeApi _nativeApi;
        private readonly IStoreHelper _storeHelper;
        private readonly ITxCryptoTokenLogon _tokenLogon;
        private readonly ILoggerAdapter _logger;

        public IxdeTro(
            IIxdeTroHash hash,
            IIxdeTroSign sign,
            IIxdeTroVerifySign verifySign,
            IIxdeTroEncrypt encrypt,
            IIxdeTroDecrypt decrypt,
            ITxCryptoNativeApi nativeApi,
            IStoreHelper storeHelper,
            ICryptHelper cryptHelper,
            ITxCryptoNativeApi cryptoNativeApi,
            ITxCrlManager crlManager,
            ITxCryptoTokenLogon tokenLogon,
            ITxReenroleManager reenroleManager,
            IIxdeTroCertificateOperations ixdeTroCertificateOperations,
            ILoggerAdapter logger)
        {
            _nativeApi = nativeApi;
            _storeHelper = storeHelper;
            _cryptHelper = cryptHelper;
            _cryptoNativeApi = cryptoNativeApi;
            _tokenLogon = tokenLogon;
            Hash = hash;
            Sign = sign;
            VerifySign = verifySign;
            Encrypt = encrypt;
            Decrypt = decrypt;
            CrlManager = crlManager;
            ReenroleManager = reenroleManager;
            IxdeTroCertificateOperations = ixdeTroCertificateOperations;
            _logger = logger;
        }

        /// <summary>
        /// Builds a new TxCertStore on every call, so two calls with the same location and name
        /// give independent objects bound to the same store.
        /// </summary>
        public ITxCertStore OpenStore(StoreLocation storeLocation, string storeName = "My")
        {
            return new TxCertStore(storeLocation, storeName, _nativeApi,
                _storeHelper, _cryptHelper, _logger
            );
        }

        /// <summary>
        /// Leaving cspType at Default queries the provider chosen by the default type with a null
        /// provider name. Any other value is first mapped to a provider type and name.
        /// </summary>
        public unsafe ICspVersion GetCspVersion(CspType cspType = CspType.Default)
        {
            try
            {
                var dwType = 75; //По умолчанию, при кодировке не указывается
                string providerName = null;

                if (cspType != CspType.Default)
                {
                    (dwType, providerName) =
                        ReenrollManagerHelper.TranslateCryptoProviderCategory(cspType);
                }

                var hProv = new SafeCryptProvHandle();
                // CRYPT_VERIFYCONTEXT opens the provider without a key container, which is enough
                // to read its name and version parameters.
                if (!_cryptoNativeApi.CryptAcquireContext(ref hProv, null,
                    providerName,
                    dwType,
                    CryptAcquireContextFlags.CRYPT_VERIFYCONTEXT,
                    _tokenLogon))

                {
                    throw new CryptoProviderNotFoundException(_cryptoNativeApi.GetLastError).LogException(_logger);
                }

                using (hProv)
                {
                    // PP_NAME is read in two calls: the first, with a null buffer, only fills
                    // dwReturnedDataSize, and the second copies the name into a buffer of that
                    // capacity.
                    var dwReturnedDataSize = 0;

                    //Получаем длину имени криптопровайдера
                    var returnRes = _cryptoNativeApi.CryptGetProvParam(hProv,
                        CryptProvParam.PP_NAME, null, ref dwReturnedDataSize, 0);

                    if (!returnRes)
                        throw new IxdeTroException(ErrorCodes.CreateCryptoProviderNameFailGet,
                            "Не удалось получить имя криптопровайдера", _cryptoNativeApi.GetLastError).LogException(_logger);

                    var pbData = new StringBuilder(dwReturnedDataSize);

                    returnRes = _cryptoNativeApi.CryptGetProvParam(hProv,
                        CryptProvParam.PP_NAME, pbData,
                        ref dwReturnedDataSize, 0);

                    if (!returnRes)
                        throw new IxdeTroException(ErrorCodes.CreateCryptoProviderNameFailGet,
                            "Не удалось получить имя криптопровайдера", _cryptoNativeApi.GetLastError).LogException(_logger);

                    // The first four bytes of versionData hold the version word, with the major
                    // number in bits 8 to 15 and the minor number in bits 0 to 7. For 0x0405 this
                    // gives MajorVer (0x0405 >> 8) & 0xFF = 4 and MinorVer 0x0405 & 0xFF = 5.
                    var versionData = _cryptHelper.CryptGetProvParamSupport(hProv, 5);

                    var pwszBuiltVer = 0U;

                    const uint PROV_PARAM_REENROLL_BUILD = 138;
                    var dwReturnedDataSizeBuild =
                        (uint) Marshal.SizeOf(typeof(PROV_PP_VERSION_EX));
                    var enrrollData = new byte[dwReturnedDataSizeBuild];
                    returnRes = _cryptoNativeApi.CryptGetProvParam(hProv,
                        PROV_PARAM_REENROLL_BUILD,
                        enrrollData,
                        ref dwReturnedDataSizeBuild, 0);

                    // This build query is optional. If the provider rejects
                    // PROV_PARAM_REENROLL_BUILD, no exception is thrown and BuildVer stays 0.
                    if (returnRes)
                        fixed (byte* bptr = enrrollData)
                        {
                            var version =
                                (PROV_PP_VERSION_EX) Marshal.PtrToStructure((IntPtr) bptr,
                                    typeof(PROV_PP_VERSION_EX));
                            pwszBuiltVer = version.PKZI_Build;
                        }

                    //Формируем данные о криптопровайдере
                    var cspInfo = new CspVersion
                    {
                        ProvName = pbData.ToString(),
                        MajorVer = (BitConverter.ToUInt32(versionData, 0) >> 8) & 0xFF,
                        MinorVer = BitConverter.ToUInt32(versionData, 0) & 0xFF,
                        BuildVer = pwszBuiltVer
                    };

                    return cspInfo;
                }
            }
            catch (Exception ex)
            {
                // Failures raised inside the try, including the provider-not-found and name
                // errors, are wrapped again here. Callers therefore receive
                // CreateCryptoProviderFailGetInfo with the specific error as the inner exception.
                throw new IxdeTroException(ex, ErrorCodes.CreateCryptoProviderFailGetInfo,
                    $"Ошибка при получении информации о крипто провайдере [{ex}]").LogException(_logger);
            }
        }

        public IIxdeTroHash Hash { get; }
        public IIxdeTroSign Sign { get; }
        public IIxdeTroVerifySign VerifySign { get; }
        public IIxdeTroEncrypt Encrypt { get; }
        public IIxdeTroDecrypt Decrypt { get; }
        public ITxCrlManager CrlManager { get; }
        public ITxReenroleManager ReenroleManager { get; }

        public IIxdeTroCertificateOperations IxdeTroCertificateOperations { get; }

        /// <summary>
        /// Returns a new validator on each call, built from the shared crypt helper and the given
        /// parameters.
        /// </summary>
        public IX509CertificateTx2Validator CreateValidator(CommonValidatorParams parameters)
        {
            return new X509CertificateTx2Validator(_cryptHelper, parameters, _logger);
        }

        public IX509CertificateTx2Validator CreateValidatorForReenroll(ReenroleValidatorParams parameters)
        {
            return
                new X509CertificateTx2ValidatorForReenroll(_cryptHelper, parameters, _logger);
        }

        /// <summary>
        /// Uses the same store helper lookup as TxCertStore.FindByPublicKeyBase64, without opening
        /// a store.
        /// </summary>
        public X509Certificate2Tx CreateCertByPublicKeyBase64(string value,
            IX509CertificateTx2Validator validator = null)
        {
            return _storeHelper.GetX509Certificate2(value, validator);
        }
    }
}
