/*
 * Reads and changes one certificate store, identified by the location and name given at
 * construction. The reads list or look up certificates, extract the certificates carried in a
 * signed message, and report the recipients of an encrypted message. The changes add certificates
 * through two different native paths. GetPrivateKeyStoreName follows a certificate's key provider
 * info to the container's unique name and returns the segment before its last part. Store lookups
 * and enumeration go through IStoreHelper with the fixed _certParams. Native errors become
 * IxdeTroException or TxArgumentException, each passed through LogException before being thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Serialization;
using NativeLibs.Interfaces;
using NativeLibs.Interfaces.CommonObject;
using NativeLibs.Interfaces.CommonObject.CommonStructure;
using NativeLibs.Interfaces.Enums;
using NativeLibs.Interfaces.Handles;
using IxdeTro.Extensions;
using IxdeTro.Helper;
using IxdeTro.Helper.ReenroleManager;
using IxdeTro.Helper.Static;
using IxdeTro.Helper.StreamHelper;
using IxdeTro.Interface;
using IxdeTro.Interface.Data;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Interface.Enums;
using IxdeTro.Interface.Exceptions;
using IxdeTro.InternalInterfaces;
using IxdeTro.Model;
using IxdeTro.Model.Internal.EncryptSoapElements;

namespace IxdeTro.CryptoProviders
{
    /// <summary>
    /// Each instance is bound to the location and store name given at construction and keeps no
    /// handle open between calls.
    /// </summary>
    internal class TxCertStore : ITxCertStore
    {
        private readonly ITxCryptoNativeApi _cryptoNativeApi;
        private readonly IStoreHelper _storeHelper;
        private readonly ICryptHelper _cryptHelper;
        /// <summary>
        /// Store location and name passed to every IStoreHelper call; set once in the constructor
        /// and never changed.
        /// </summary>
        private readonly AdditionalCertParams _certParams;
        private readonly ILoggerAdapter _logger;

        public TxCertStore(StoreLocation storeLocation, string storeName,
            ITxCryptoNativeApi cryptoNativeApi,
            IStoreHelper storeHelper, ICryptHelper cryptHelper,
            ILoggerAdapter logger)
        {
            _cryptoNativeApi = cryptoNativeApi;
            _storeHelper = storeHelper;
            _cryptHelper = cryptHelper;
            _logger = logger;

            _certParams = new AdditionalCertParams
            {
                StoreLocation = storeLocation,
                NameOfStorage = storeName
            };
        }

        /// <summary>
        /// Collects every certificate the helper's iterator yields into a list before returning.
        /// The validator is handed to the helper unchanged, and any failure is wrapped as
        /// FailGetCertificateFromStore.
        /// </summary>
        public IEnumerable<X509Certificate2Tx> GetAllCertificates(IX509CertificateTx2Validator validator = null)
        {
            try
            {
                var result = new List<X509Certificate2Tx>();

                _storeHelper.MakeIteratorX509CertByCert(_certParams, 
                    certificateTx =>
                {
                    result.Add((X509Certificate2Tx)certificateTx);
                }, validator);

                return result;
            }
            catch (Exception ex)
            {
                throw new IxdeTroException(ex, ErrorCodes.FailGetCertificateFromStore,
                    $"Ошибка при получении сертификатов [{ex}]").LogException(_logger);
            }
        }

        /// <summary>
        /// Only thumbprint and serial number searches are supported. Each returns a one-element
        /// list, and findValue is cast directly, so a non-string value throws InvalidCastException.
        /// </summary>
        public IEnumerable<X509Certificate2Tx> Find(X509FindType findType, object findValue,
            IX509CertificateTx2Validator validator = null)
        {
            switch (findType)
            {
                case X509FindType.FindByThumbprint:
                    return new List<X509Certificate2Tx> {FindByThumb((string) findValue, validator)};
                case X509FindType.FindBySerialNumber:
                    return new List<X509Certificate2Tx>
                    {
                        FindBySerialNumber((string) findValue, validator)
                    };
                default:
                    throw new TxArgumentException("Unsupported Cert find type").LogException(_logger);
            }
        }

        public X509Certificate2Tx FindByThumb(string thumb, IX509CertificateTx2Validator validator = null)
        {
            return _storeHelper.GetX509Certificate2ByParam(
                new CertFindParam(CertParams.FindByThumbprint, thumb), _certParams, validator);
        }

        public X509Certificate2Tx FindBySerialNumber(string serialNumber,
            IX509CertificateTx2Validator validator = null)
        {
            return _storeHelper.GetX509Certificate2ByParam(
                new CertFindParam(CertParams.FindBySerialNumber, serialNumber), _certParams, validator);
        }

        /// <summary>
        /// Does not use this store's location or name; the certificate is built from the Base64
        /// value through the store helper.
        /// </summary>
        public X509Certificate2Tx FindByPublicKeyBase64(string value, IX509CertificateTx2Validator validator = null)
        {
            return _storeHelper.GetX509Certificate2(value, validator);
        }

        /// <summary>
        /// Validates the argument first, then adds the certificate's native context to the store
        /// opened by StoreHandlerFunc. A false result from the native call is reported with the
        /// native last error.
        /// </summary>
        public void Add(X509Certificate2Tx certificate)
        {
            certificate.CheckCertificate(nameof(certificate), _logger);

            var res = _storeHelper.StoreHandlerFunc(_certParams.StoreLocation, _certParams.NameOfStorage,
                store =>
                    _cryptoNativeApi.CertAddCertificateContextToStore(store.DangerousGetHandle(),
                        certificate.InnerHandle.DangerousGetHandle(), 3, IntPtr.Zero));

            if (!res)
            {
                throw new IxdeTroException(ErrorCodes.FailAddCertToStore,
                    "Не удалось добавить сертификат в хранилище", _cryptoNativeApi.GetLastError).LogException(_logger);
            }
        }

        /// <summary>
        /// Rewinds the stream before reading, so a stream already read by the caller is parsed from
        /// its start.
        /// </summary>
        public IEnumerable<X509Certificate2Tx> GetCertsInfoFromSign(Stream signData,
            IX509CertificateTx2Validator validator = null)
        {
            signData.Position = 0;
            return _storeHelper.GetCertsInfoFromStoreMsg(signData, validator);
        }

        /// <summary>
        /// First tries to read the stream as a SOAP Envelope and take the single certificate in its
        /// EncryptedKey X509Data. If that fails for any reason, it rewinds the stream and reads the
        /// stream as a PKCS message that can list several recipients.
        /// </summary>
        public IEnumerable<IRecipientInfo> GetRecipientInfo(Stream encryptedContent)
        {
            if (!StreamChecker.CheckStreamForWorkWithLength(encryptedContent))
                throw new TxArgumentException("encryptedContent").LogException(_logger);

            try
            {
                var deserializer = new XmlSerializer(typeof(Envelope));
                var result =
                    ((Envelope) deserializer.Deserialize(encryptedContent))?.Body?.EncryptedData?.KeyInfo?.EncryptedKey
                    ?.KeyInfo?.X509Data?.X509Certificate;
                // When any element of the chain above is missing, result is null and this
                // conversion throws. That exception lands in the catch below and triggers the PKCS
                // path.
                var certBase64Data = Convert.FromBase64String(result);

                using (var certContext = _cryptHelper.CreateCertFromByteArray(certBase64Data))
                {
                    if (certContext.IsInvalid)
                        throw new IxdeTroException(ErrorCodes.InvalidCreateCertificate,
                            "Не удалось создать сертификат из данных", _cryptoNativeApi.GetLastError).LogException(
                            _logger);

                    // The certificate context is read to reach its CERT_INFO, from which
                    // RecipientInfo is built. The context is released by the using block after the
                    // structures are copied.
                    var cert = (CERT_CONTEXT) Marshal.PtrToStructure(certContext.DangerousGetHandle(),
                        typeof(CERT_CONTEXT));

                    var certInfo =
                        (CERT_INFO) Marshal.PtrToStructure(cert.pCertInfo, typeof(CERT_INFO));


                    return new List<IRecipientInfo> {new RecipientInfo(certInfo)};
                }
            }
            catch (Exception e)
            {
                // Only logged as a warning: the PKCS attempt below decides whether the call fails.
                _logger.LogWarning($"Не удалось обработать сообщение как soap подпись: {e}");
            }

            try
            {
                // The XML deserializer may have advanced the stream, so it is rewound before the
                // second parse.
                encryptedContent.Position = 0;
                return GetRecipientInfoFromPkcs(encryptedContent);
            }
            catch (Exception ex)
            {
                throw new IxdeTroException(ex, ErrorCodes.InfoRecipientNotFound,
                    $"Ошибка при извлечении получателей сообщения [{ex}]").LogException(_logger);
            }
        }

        /// <summary>
        /// Opens the message for decoding, reads the recipient count, and then fetches each
        /// recipient's info by its index from 0 to count - 1.
        /// </summary>
        private IEnumerable<IRecipientInfo> GetRecipientInfoFromPkcs(Stream encryptedContent)
        {
            if (!StreamChecker.CheckStreamForWorkWithLength(encryptedContent))
                throw new TxArgumentException("encryptedContent").LogException(_logger);

            SafeCryptMsgHandle cryptMsgHandle;

            using (cryptMsgHandle = _storeHelper.LoadMsgAndGetMsgHandleToDecode(encryptedContent))
            {
                // The count parameter is a 4-byte integer, so the size passed in is 4 and res
                // receives the count.
                var dwParamSize = 4;
                var res = 0;
                var count = _cryptoNativeApi.CryptMsgGetParam(cryptMsgHandle, CryptMsgParamType.CMSG_RECIPIENT_COUNT_PARAM, 0,
                    ref res, ref dwParamSize);

                // A failed count query and a zero count are treated alike and produce an empty
                // list rather than an exception.
                if (!count || res == 0)
                    return new List<IRecipientInfo>();

                var recipients = new List<IRecipientInfo>();

                for (var i = 0; i < res; i++)
                {
                    var structArray = _cryptHelper.CryptMsgGetParamSupport(cryptMsgHandle,
                        CryptMsgParamType.CMSG_RECIPIENT_INFO_PARAM, i, "информация о получателе сообщения");

                    var certInfo = CertHelper.ByteArrayToStructure<CERT_INFO>(structArray);

                    recipients.Add(new RecipientInfo(certInfo));
                }

                return recipients;
            }
        }

        /// <summary>
        /// Registers the certificate through the native import call instead of adding the context
        /// directly as Add does. Failure is reported as FailAddCertToStore.
        /// </summary>
        public void AddCertificate(X509Certificate2Tx certificate)
        {
            certificate.CheckCertificate(nameof(certificate), _logger);
            _storeHelper.StoreHandler(_certParams.StoreLocation, _certParams.NameOfStorage,
                store =>
                {
                    var pImportSrc = new CRYPTUI_WIZ_IMPORT_SRC_INFO
                    {
                        dwSubjectChoice = 2,
                        pCertContext = certificate.InnerHandle.DangerousGetHandle(),
                        dwFlags = 1,
                        pwszPassword = string.Empty
                    };

                    // The size field is set after the other fields because Marshal.SizeOf needs
                    // the structure value; the native call reads it to know how large the
                    // structure is.
                    pImportSrc.dwSize = Marshal.SizeOf(pImportSrc);

                    if (!_cryptoNativeApi.CryptUIWizImport(2228227, IntPtr.Zero, IntPtr.Zero, ref pImportSrc, store))
                        throw new IxdeTroException(ErrorCodes.FailAddCertToStore,
                            "Не удалось зарегистрировать сертификат", _cryptoNativeApi.GetLastError).LogException(_logger);
                });
        }

        /// <summary>
        /// Returns an empty string when the certificate carries TokenInfo, has no readable key
        /// provider property, or names no container. It does the same when no provider type opens
        /// the container with a backslash in its unique name.
        /// </summary>
        public unsafe string GetPrivateKeyStoreName(X509Certificate2Tx certificate)
        {
            certificate.CheckCertificate(nameof(certificate), _logger);
            var result = string.Empty;

            try
            {
                if (certificate.TokenInfo != null)
                    return result;

                // The property is read in two calls: the first gets the required size into cbData,
                // and the second fills a buffer of that size.
                var cbData = 0;
                var propRes = _cryptoNativeApi.CertGetCertificateContextProperty(
                    certificate.InnerHandle.DangerousGetHandle(),
                    2, null,
                    ref cbData);

                if (!propRes)
                    return result;

                var pvData = new byte[cbData];
                propRes = _cryptoNativeApi.CertGetCertificateContextProperty(
                    certificate.InnerHandle.DangerousGetHandle(),
                    2, pvData,
                    ref cbData);

                if (!propRes)
                    return result;

                string containerName;

                // The buffer is pinned so its address can be marshalled as a CRYPT_KEY_PROV_INFO
                // whose container name pointer is then read as a wide string.
                fixed (byte* bptr = pvData)
                {
                    containerName =
                        MarshalHelper.ReadWideString(((CRYPT_KEY_PROV_INFO) Marshal.PtrToStructure((IntPtr) bptr,
                            typeof(CRYPT_KEY_PROV_INFO))).pwszContainerName);
                }

                if (string.IsNullOrEmpty(containerName))
                    return result;

                // Tries every CspType value except Default and (CspType)100, mapping each to a
                // provider type and name and opening the container with it. The first provider
                // that opens it and returns a unique name containing a backslash supplies the
                // result.
                foreach (CspType cspType in Enum.GetValues(typeof(CspType)))
                {
                    switch (cspType)
                    {
                        case (CspType) 100:
                        case CspType.Default:
                            continue;

                        default:
                            var (provType, provName) =
                                ReenrollManagerHelper.TranslateCryptoProviderCategory(cspType);
                            // Machine key sets are searched when the store is in LocalMachine, so
                            // the container is looked up in the same scope as the store.
                            var dwflags = _certParams.StoreLocation == StoreLocation.LocalMachine
                                ? CryptAcquireContextFlags.CRYPT_MACHINE_KEYSET
                                : CryptAcquireContextFlags.None;

                            var hProv = new SafeCryptProvHandle();

                            var context = _cryptoNativeApi.CryptAcquireContext(ref hProv, containerName,
                                provName, provType, dwflags,
                                null);
                            using (hProv)
                            {
                                if (!context)
                                    continue;

                                // PP_UNIQUE_CONTAINER is read into a fixed 1000-character buffer
                                // with a single call.
                                var bufSize = 1000;
                                var pbData = new StringBuilder(bufSize);

                                var returnRes = _cryptoNativeApi.CryptGetProvParam(hProv,
                                    CryptProvParam.PP_UNIQUE_CONTAINER, pbData,
                                    ref bufSize, 0);
                                if (!returnRes)
                                    continue;

                                var pbString = pbData.ToString();

                                // Keeps the segment just before the last backslash. For "A\B\C"
                                // the first cut gives "A\B" and the second returns "B". For "A\C"
                                // the first cut gives "A", which has no backslash and is returned
                                // as is.
                                var leftSlashIndex = pbString.LastIndexOf('\\');
                                if (leftSlashIndex != -1)
                                {
                                    var store = pbString.Substring(0, leftSlashIndex);
                                    leftSlashIndex = store.LastIndexOf('\\');
                                    if (leftSlashIndex != -1)
                                        store = store.Substring(leftSlashIndex + 1, store.Length - (leftSlashIndex + 1));

                                    return store;
                                }
                            }

                            // Leaves the switch only, so the foreach goes on to the next provider
                            // type.
                            break;
                    }
                }

                // Reached when no provider type yielded a unique container name containing a
                // backslash.
                return string.Empty;
            }
            catch (Exception ex)
            {
                throw new IxdeTroException(ex, ErrorCodes.FailGetStorageNameWithKey,
                    $"Ошибка при получении имени хранилища с ключом [{ex}]").LogException(_logger);
            }
        }
    }
}
