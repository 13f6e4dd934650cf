/*
 * Produces CMS signed messages with a certificate's private key, either over the bytes of a
 * content stream or over a hash the caller already computed. Both public methods go through
 * MrSignCommon, which checks the output stream, obtains a provider handle for the key, and builds
 * one signer entry with two signed attributes: the current time and a signing-certificate-v2 value
 * built from the certificate. It then passes the finished CMSG_SIGNED_ENCODE_INFO to a callback.
 * Each public method supplies its own callback, which opens the native encoder with the output
 * stream and feeds it content. The callback runs while every handle and unmanaged block of the
 * signer setup is still alive.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using NativeLibs.Interfaces;
using NativeLibs.Interfaces.CommonObject;
using NativeLibs.Interfaces.CommonObject.CommonStructure;
using NativeLibs.Interfaces.Handles;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.Ess;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.X509;
using AlgorithmIdentifier = Org.BouncyCastle.Asn1.X509.AlgorithmIdentifier;
using IxdeTro.Helper.ReenroleManager;
using IxdeTro.Helper.Static;
using IxdeTro.Helper.StreamHelper;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Interface.Data.ReenroleManager;
using IxdeTro.Interface.Exceptions;
// ReSharper disable InconsistentNaming

namespace IxdeTro.Helper
{
    using LocalCerts;
    using InternalInterfaces;

    /// <inheritdoc cref="ISignHelper"/>
    internal partial class SignHelper : ISignHelper
    {
        /// <summary>
        /// Адаптер для работы с крипто-прослойкой
        /// </summary>
        private readonly ITxCryptoNativeApi _cryptoNativeApi;
        /// <summary>
        /// Адаптер для работы с хэшированием\подписью
        /// </summary>
        private readonly ICryptHelper _cryptHelper;
        /// <summary>
        /// Интерфейс обработки окна запроса ПИНа
        /// </summary>
        private readonly ITxCryptoTokenLogon _tokenLogon;
        /// <summary>
        /// Логгер
        /// </summary>
        private readonly ILoggerAdapter _logger;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="cryptoNativeApi"><see cref="ITxCryptoNativeApi"/></param>
        /// <param name="cryptHelper">Адаптер для работы с хэшированием\подписью</param>
        /// <param name="tokenLogon">Интерфейс обработки окна запроса ПИНа</param>
        /// <param name="logger">Логгер</param>
        public SignHelper(ITxCryptoNativeApi cryptoNativeApi, ICryptHelper cryptHelper, ITxCryptoTokenLogon tokenLogon, ILoggerAdapter logger)
        {
            // The four dependencies are stored as given, with no null checks; each signing call
            // uses all of them.
            _cryptoNativeApi = cryptoNativeApi;
            _cryptHelper = cryptHelper;
            _tokenLogon = tokenLogon;
            _logger = logger;
        }

        /// <summary>
        /// Общая    часть    подписи    уже  захэшированных\незахэшированных данных
        /// </summary>
        /// <param name="signedData">Выходной  поток  для подписанных данных</param>
        /// <param name="certInfo">Сертификат</param>
        /// <param name="ContentHash">Указатель на подписываемый хэш (или IntPtr.Zero)</param>
        /// <param name="cspParams">Параметры криптопровайдера</param>
        /// <param name="signFunc">Подпись</param>
        private void MrSignCommon(Stream signedData, X509Certificate2Tx certInfo, IntPtr ContentHash, CspParams cspParams,
            Action<CMSG_SIGNED_ENCODE_INFO> signFunc)
        {
            // The output stream is checked first, so a bad stream fails before any key handle or
            // unmanaged memory is obtained.
            if (!StreamChecker.CheckStreamForWork(signedData))
            {
                throw LoggerHelper.LogException(new TxArgumentException(nameof(signedData)), _logger);
            }


            // Starts empty and is filled by whichever of the two branches below runs.
            SafeCryptProvHandle hCryptProv = new SafeCryptProvHandle();
            uint dwKeySpec = 1u;

            // A null cspParams takes this branch, which asks the native layer for the key bound to
            // the certificate; any other provider reads the key's container from the certificate
            // and opens it by name.
            if (cspParams == null || (int)cspParams.LocalProvider == (int) UcstCryptoProviderTypes.TxCryptoCSP)
            {
                // The native call overwrites this flag; the value false means the returned
                // provider must not be released by this method.
                bool pfCallerFreeProv = true;

                // Получить описатель и тип ключа сертификата.
                if (!_cryptoNativeApi.CryptAcquireCertificatePrivateKey(
                    certInfo.InnerHandle.DangerousGetHandle(),
                    5,
                    IntPtr.Zero,
                    ref hCryptProv,
                    ref dwKeySpec,
                    ref pfCallerFreeProv,
                    _tokenLogon))
                    throw LoggerHelper.LogException(new PrivateKeyNotFoundException(_cryptoNativeApi.GetLastError), _logger);

                // The provider is owned by the certificate and must not be released here.
                if (!pfCallerFreeProv)
                    hCryptProv.SetHandleAsInvalid();
            }
            else
            {
                // Size query: a first call with a null buffer reports the length of the key-info
                // property, and a failure or a length of zero both mean no key is linked to the
                // certificate.
                int cbData = 0;

                // получаем размер информации о контейнере
                if (!_cryptoNativeApi.CertGetCertificateContextProperty(
                        certInfo.InnerHandle.DangerousGetHandle(),
                        CommonConstants.CertContextProperty.CERT_KEY_PROV_INFO_PROP_ID, null, ref cbData) ||
                    cbData == 0)
                {
                    throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.MISSED_PRIVATE_KEY, "Не удалось найти закрытый ключ",
                        _cryptoNativeApi.GetLastError), _logger);
                }

                // Second call of the two-step pattern: the buffer has exactly the reported size
                // and is filled with the property data.
                var pvData = new byte[cbData];

                // данные о ключе должны были быть привязаны к сертификату при инициализации
                if (!_cryptoNativeApi.CertGetCertificateContextProperty(
                    certInfo.InnerHandle.DangerousGetHandle(),
                    CommonConstants.CertContextProperty.CERT_KEY_PROV_INFO_PROP_ID,
                    pvData, ref cbData))
                {
                    throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.MISSED_PRIVATE_KEY, "Не удалось найти закрытый ключ",
                        _cryptoNativeApi.GetLastError), _logger);
                }

                // The property bytes are placed in unmanaged memory so they can be read as a
                // CRYPT_KEY_PROV_INFO; the block lives to the end of this branch, after the
                // container name has been read.
                using var hAlloc = new SafeLocalAllocHandle(pvData);

                var cryptKeyProvInfo = (CRYPT_KEY_PROV_INFO)Marshal.PtrToStructure(hAlloc.DangerousGetHandle(), typeof(CRYPT_KEY_PROV_INFO));
                //имя контейнера
                string track2Data = MarshalHelper.ReadWideString(cryptKeyProvInfo.pwszContainerName);



                // A LocalMachine store location opens the container from the machine key set;
                // every other location uses no extra flag.
                CryptAcquireContextFlags cryptAcquireContextFlags;
                if (cspParams.StoreLocation == StoreLocation.LocalMachine)
                {
                    cryptAcquireContextFlags = CryptAcquireContextFlags.CRYPT_MACHINE_KEYSET;
                }
                else
                {
                    cryptAcquireContextFlags = CryptAcquireContextFlags.CRYPT_None;
                }

                // Maps the configured provider category to the provider values handed to
                // CryptAcquireContext together with the container name.
                var cspParamsInfo = ReenrollManagerHelper.TranslateCryptoProviderCategory(cspParams.LocalProvider);
                
                // The token logon object is passed so that a PIN prompt can be raised while the
                // container is opened; failure becomes PrivateKeyNotFoundException.
                if (!_cryptoNativeApi.CryptAcquireContext(ref hCryptProv, track2Data, cspParamsInfo.Item2,
                    cspParamsInfo.Item1, cryptAcquireContextFlags, _tokenLogon))
                {
                    throw LoggerHelper.LogException(new PrivateKeyNotFoundException(_cryptoNativeApi.GetLastError), _logger);
                }
            }

            // Both branches above fill hCryptProv, and it is released, unless the certificate owns
            // it, only after the message has been encoded.
            using (hCryptProv)
            {
                // The retainer is handed to CreateSignerInfo and disposed only after signFunc
                // returns, so it outlives the encoding of the message.
                using (IxdeTro.SignHashHelper.HeapBlockRetainer hbrCrlList = new IxdeTro.SignHashHelper.HeapBlockRetainer())
                {
                    // Конфигурация подписи сообщения.
                    // Ссылка на массив структур с информацией о сертификатах подписчиков.
                    var certContext = (CERT_CONTEXT)Marshal.PtrToStructure(certInfo.InnerHandle.DangerousGetHandle(),
                        typeof(CERT_CONTEXT));
                    var certInfoData = (CERT_INFO)Marshal.PtrToStructure(certContext.pCertInfo, typeof(CERT_INFO));

                    // Both attribute values are DER-encoded before the signer is built, because
                    // CmsSigner stores them as raw bytes under their OIDs.
                    byte[] encodedDateTime = GetCurrentTimeInfo();
                    // Built from the same certificate that signs, so the signing-certificate-v2
                    // attribute names this certificate.
                    byte[] encodedSigningCertificate = GetSigningCertificateV2(certInfo, certContext);

                    // The CmsSigner serves only as a carrier for the signed attributes, which
                    // CreateSignerInfo turns into native signer fields.
                    CmsSigner signer = new CmsSigner();

                    // добавляем в подпись штамп
                    signer.SignedAttributes.Add(new AsnEncodedData(encodedDateTime)
                    {
                        RawData = encodedDateTime,
                        Oid = new Oid
                        {
                            Value = "1.2.840.113549.1.9.5",
                            FriendlyName = "1.2.840.113549.1.9.5"
                        }
                    });
                    // добавляем в подпись signing-certificate-v2
                    signer.SignedAttributes.Add(new AsnEncodedData(encodedSigningCertificate)
                    {
                        RawData = encodedSigningCertificate,
                        Oid = new Oid
                        {
                            Value = "1.2.840.113549.1.9.16.2.47",
                            FriendlyName = "1.2.840.113549.1.9.16.2.47"
                        }
                    });


                    // получаем составляющие подписи
                    CMSG_SIGNER_ENCODE_INFO signerInfo = CreateSignerInfo(signer, hbrCrlList);
                    // The native signer entry points at the certificate's own CERT_INFO, which
                    // stays valid while the certificate handle lives.
                    signerInfo.pCertInfo = certContext.pCertInfo;
                    // The raw provider handle is read here, so hCryptProv has to stay open until
                    // signFunc has finished.
                    signerInfo.hCryptProv = hCryptProv.DangerousGetHandle();
                    // The digest algorithm is the hash algorithm matching the certificate's key parameters.
                    var cryptParamSelector = new CryptParamSelector();
                    cryptParamSelector.InitializeCryptParams(certInfo.GetCertInfo());
                    signerInfo.HashAlgorithm = new CRYPT_ALGORITHM_IDENTIFIER(cryptParamSelector.OidHashAlgorithm);
                    // IntPtr.Zero when signing stream content; when signing a given hash, the
                    // length-prefixed hash block from MrSignByHash.
                    signerInfo.pvHashAuxInfo = ContentHash;
                    // Carries the key type reported by CryptAcquireCertificatePrivateKey; on the
                    // container branch it keeps its starting value.
                    signerInfo.dwKeySpec = dwKeySpec;

                    // формируем сертификат для подписи
                    var certBlob = new CRYPTOAPI_BLOB(certContext);

                    // формируем описатель  сертификата
                    using (var hAllocCert =
                        new SafeLocalAllocHandle(Marshal.SizeOf(typeof(CRYPTOAPI_BLOB))))
                    {
                        // The block is newly allocated, so no earlier contents need to be released
                        // before the blob is written.
                        Marshal.StructureToPtr(certBlob, hAllocCert.DangerousGetHandle(), false);

                        // создаем описатель для подписи
                        var hSigner = new SafeLocalAllocHandle(Marshal.SizeOf(typeof(CMSG_SIGNER_ENCODE_INFO)));
                        using (hSigner)
                        {
                            // The signer structure is copied into unmanaged memory because the
                            // message structure refers to signers by pointer.
                            Marshal.StructureToPtr(signerInfo, hSigner.DangerousGetHandle(), false);

                            // создаем стрктуру для сообщения
                            var seiMsg = new CMSG_SIGNED_ENCODE_INFO(Marshal.SizeOf(typeof(CMSG_SIGNED_ENCODE_INFO)))
                            {
                                // Exactly one signer and exactly one encoded certificate, the
                                // signer's own, go into the message.
                                cSigners = 1u,
                                rgSigners = hSigner.DangerousGetHandle(),
                                cCertEncoded = 1u,
                                rgCertEncoded = hAllocCert.DangerousGetHandle()
                            };

                            // Runs inside every using block above, so the provider, signer block,
                            // certificate blob and retained heap blocks are all valid while the
                            // callback encodes.
                            signFunc(seiMsg);
                        }
                    }
                }
            }
        }

        /// <inheritdoc cref="ISignHelper.MrSignEx"/>
        public void MrSignEx(Stream contentToSign, Stream signedData, X509Certificate2Tx certInfo, bool isAttach = false, CspParams cspParams = null)
        {
            // Logged before any checks, so the thumbprint is recorded even when signing then
            // fails.
            _logger.LogInfo("Подпись данных");
            _logger.LogInfo($"Отпечаток сертификата: {certInfo.Thumbprint}");


            // The content stream must also have a usable length, because that length is given to
            // the encoder's stream info.
            if (!StreamChecker.CheckStreamForWorkWithLength(contentToSign))
            {
                throw LoggerHelper.LogException(new TxArgumentException(nameof(contentToSign)), _logger);
            }


            // IntPtr.Zero means no precomputed hash, so the encoder hashes the stream itself;
            // cspParams picks how the key is found.
            MrSignCommon(signedData, certInfo, IntPtr.Zero, cspParams, seiMsg =>
            {
                // 0 - присоединённая подпись, 4 - отсоединённая
                uint aFlags = isAttach ? 0u : 4u;
                // The stream info ties the encoder's output to signedData, so signed bytes are
                // written there during the updates.
                var stmInfo = _cryptHelper.CreateStreamInfo(contentToSign.Length, signedData);

                // The message is opened in streaming mode with the output callback, so large
                // content need not be held in memory.
                var hMsg = _cryptoNativeApi.CryptMsgOpenToEncode(CommonConstants.PKCS_7_ASN_ENCODING | CommonConstants.X509_ASN_ENCODING,
                    aFlags, CommonConstants.CMSG_SIGNED, ref seiMsg, null, ref stmInfo);

                if (hMsg.IsInvalid)
                {
                    throw LoggerHelper.LogException(new OpenMessageException(OpenMessageException.Direction.Encode, _cryptoNativeApi.GetLastError), _logger);
                }

                using (hMsg)
                {
                    // Feeds the whole content stream to the message; the handle is closed right
                    // after the last update.
                    _cryptHelper.ProcessAllStreamByCryptMsgUpdate(hMsg, contentToSign);
                }
                // The native side holds only a function pointer to the output callback.
                GC.KeepAlive(stmInfo.pfnStreamOutput);
            });
        }

        /// <inheritdoc cref="ISignHelper.MrSignByHash"/>
        public void MrSignByHash(byte[] hashToSign, Stream signedData, X509Certificate2Tx certInfo)
        {
            // Same logging as MrSignEx, so both signing paths leave matching log entries.
            _logger.LogInfo("Подпись данных");
            _logger.LogInfo($"Отпечаток сертификата: {certInfo.Thumbprint}");

            // The hash is stored with a one-byte length prefix: a 32-byte hash becomes a 33-byte
            // buffer starting with 32 and followed by the hash bytes.
            var tmpDataHash = new byte[hashToSign.Length + 1];
            // The cast keeps only the low eight bits, so lengths above 255 are not stored as they
            // are.
            tmpDataHash[0] = (byte)hashToSign.Length;
            Buffer.BlockCopy(hashToSign, 0, tmpDataHash, 1, hashToSign.Length);

            // Declared with using at method scope, so the block stays allocated for the whole
            // MrSignCommon call that reads it through pvHashAuxInfo.
            using var hMemory = new SafeLocalAllocHandle(tmpDataHash.Length);

            Marshal.Copy(tmpDataHash, 0, hMemory.DangerousGetHandle(), tmpDataHash.Length);

            // A null cspParams always selects the branch that takes the key bound to the
            // certificate.
            MrSignCommon(signedData, certInfo, hMemory.DangerousGetHandle(), null, seiMsg =>
            {
                // The content length is zero, because no content bytes are fed to this message.
                var stmInfo = _cryptHelper.CreateStreamInfo(0, signedData);

                // Flag 4, the detached mode per the note in MrSignEx, so no content is embedded in
                // the output.
                var hMsg = _cryptoNativeApi.CryptMsgOpenToEncode(CommonConstants.PKCS_7_ASN_ENCODING | CommonConstants.X509_ASN_ENCODING,
                    4u, 18u, ref seiMsg, null,
                    ref stmInfo);

                if (hMsg.IsInvalid)
                {
                    throw LoggerHelper.LogException(new OpenMessageException(OpenMessageException.Direction.Encode, _cryptoNativeApi.GetLastError), _logger);
                }

                using (hMsg)
                {
                    // A single final update with no data completes the message, which is written
                    // to signedData through the stream callback.
                    if (!_cryptoNativeApi.CryptMsgUpdate(hMsg, IntPtr.Zero, 0, true))
                    {
                        throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.STREAM_PROBLEM, "Ошибка при работе с данными",
                            _cryptoNativeApi.GetLastError), _logger);
                    }
                }
            });
        }

        /// <summary>
        /// Получаем штамп времени в закодированном состоянии
        /// </summary>
        /// <returns>Закодированный штамп времени</returns>
        private byte[] GetCurrentTimeInfo()
        {
            // Local time is handed to the native encoder, which returns the bytes stored as the
            // time attribute.
            return _cryptoNativeApi.GetEncodedDateTime(DateTime.Now);
        }

        /// <summary>
        /// Получаем слово SigningCertificate в закодированном состоянии
        /// </summary>
        /// <param name="certInfo">Сертификат</param>
        /// <param name="certContext">Структура контектста сертификата в том виде как её представляет Win API</param>
        /// <returns>Закодированное слово SigningCertificate</returns>
        private byte[] GetSigningCertificateV2(X509Certificate2Tx certInfo, CERT_CONTEXT certContext)
        {
            // данные по-разному кодируются в сырые алгоритмов хэширования и OID-эквиваленты
            var cryptParamSelector = new CryptParamSelector();
            // Selects the hash algorithm from the certificate's key parameters, the same way
            // MrSignCommon chooses the digest algorithm.
            var certDataExt = certInfo.GetCertInfo();
            cryptParamSelector.InitializeCryptParams(certDataExt);

            // хэшируем содержимое сертификата
            var certInfoForHash = new byte[certContext.cbCertEncoded];
            // Copies the whole DER-encoded certificate out of the native context, so the hash
            // covers the exact encoded bytes.
            Marshal.Copy(certContext.pbCertEncoded, certInfoForHash, 0, (int)certContext.cbCertEncoded);
            // The hash routine receives the token logon object and logger, so hashing can use the
            // crypto layer with the same logon handling as signing.
            var hash = HashHelper.HashDataByAlg(new MemoryStream(certInfoForHash), HashHelper.GetAlgByGostId(cryptParamSelector.HashAlgorithm), _tokenLogon, _logger);

            // берем название издателя
            var parser = new X509CertificateParser();
            // BouncyCastle parses the raw certificate only to read its issuer name and serial
            // number.
            Org.BouncyCastle.X509.X509Certificate bcCert = parser.ReadCertificate(certInfo.RawData);


            // маршалим алгоритм хэширования
            var issuerNames = new GeneralNames(new GeneralName(bcCert.IssuerDN));
            // The issuer and serial pair identifies the signing certificate inside the attribute,
            // together with its hash.
            var issuerSerial = new IssuerSerial(issuerNames, new DerInteger(bcCert.SerialNumber));
            // The algorithm identifier uses the OID that matches the hash computed above, so a
            // verifier can recompute it.
            var alg = new AlgorithmIdentifier(new DerObjectIdentifier(cryptParamSelector.OidHashAlgorithm));
            // Exactly one certificate ID goes into the attribute, describing the signer's own
            // certificate.
            var signingCertificateV2 = new SigningCertificateV2(new EssCertIDv2(alg, hash, issuerSerial));

            // Returns DER bytes ready to be used as raw attribute data in MrSignCommon.
            return signingCertificateV2.GetDerEncoded();
        }
    }
}
