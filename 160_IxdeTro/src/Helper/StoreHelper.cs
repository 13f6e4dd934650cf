/*
 * Locates, loads and enumerates X.509 certificates through a native crypto API wrapper, either
 * from a named system store or from the certificate store inside a signed message. StoreHandler
 * and StoreHandlerFunc open a store, hand its handle to a callback and close it afterwards; the
 * lookup and iteration methods run inside them and wrap each enumerated context in an
 * X509CertificateTx through the factory. For signed messages, LoadMsgAndGetMsgHandleToDecode feeds
 * the encoded bytes into a decode handle and GetStoreHandleFromMsg then opens a store over that
 * handle, so they must be called in that order. An optional validator filters certificates, and
 * rejected ones are disposed before they reach callers.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using IxdeTro.Extensions;
using IxdeTro.Model;
using IxdeTro.Interface.Data;
using IxdeTro.Interface.Enums;
using IxdeTro.Interface.Exceptions;
using IxdeTro.Helper.StreamHelper;
using IxdeTro.Interface.Data.InternalAbstract;
using NativeLibs.Interfaces.CommonObject;
using NativeLibs.Interfaces.Handles;
using NativeLibs.Interfaces;
using NativeLibs.Interfaces.Enums;
using IxdeTro.InternalInterfaces;
using IxdeTro.Interface;
using IxdeTro.Helper.Static;
using System.IO;
using CMSG_STREAM_INFO = NativeLibs.Interfaces.CommonObject.CommonStructure.CMSG_STREAM_INFO;

namespace IxdeTro.Helper
{
    internal class StoreHelper : IStoreHelper
    {
        private readonly ITxCryptoNativeApi _cryptoNativeApi;
        private readonly ICryptHelper _cryptHelper;
        private readonly ITxCryptoTokenLogon _tokenLogon;
        private readonly IX509CertificateFactory _certFactory;
        private readonly ILoggerAdapter _logger;

        public StoreHelper(ITxCryptoNativeApi cryptoNativeApi, ICryptHelper cryptoHelper, ITxCryptoTokenLogon tokenLogon,
            IX509CertificateFactory certFactory, ILoggerAdapter logger)
        {
            _cryptoNativeApi = cryptoNativeApi;
            _cryptHelper = cryptoHelper;
            _tokenLogon = tokenLogon;
            _certFactory = certFactory;
            _logger = logger;
        }

        /// <summary>
        /// Returns the first certificate in the given store that passes the validator and matches
        /// certFindParam; a thumbprint search uses a direct lookup by string instead of
        /// enumeration. The caller owns and must dispose the returned certificate. Any exception
        /// thrown inside, including the not-found and validation ones, is caught and rethrown
        /// wrapped in a new IxdeTroException with the same error code.
        /// </summary>
        public X509CertificateTx GetX509Certificate2ByParam(ICertFindParam certFindParam, AdditionalCertParams additionalCertParams,
            IX509CertificateTx2Validator? validator = null)
        {
            try
            {
                if (certFindParam.TypeToSearchBy == CertParams.Thumbprint)
                {
                    X509CertificateTx cert = UnsafeFindCertInStore.GetCertFromStoreByString(
                        additionalCertParams.StoreLocation, additionalCertParams.NameOfStorage, CertFindTypeByString.Thumb,
                                certFindParam.DataToSearch, _certFactory, _logger);
                    _logger.LogInfo("Получили сертификат " + cert.Thumbprint);
                    if (validator == null || validator.TryValidate(cert, out string msg))
                    {
                        return cert;
                    }

                    // A certificate found by thumbprint but rejected by the validator is released
                    // before throwing, so it never reaches the caller.
                    cert.Dispose();
                    throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.StoreHelper_GetX509CertificateTx2ByParams_
                        , $"Ошибка при проверке найденного по отпечатку сертификата: {msg}", _cryptoNativeApi.GetLastError), _logger);
                }
                
                return StoreHandlerFunc(additionalCertParams.StoreLocation, additionalCertParams.NameOfStorage, (StoreHandle store) =>
                {
                    // Starting from zero asks the enumerator for the first certificate; each later
                    // call passes back the previous pointer to get the next one.
                    var pointToCertificate = IntPtr.Zero;

                    while (true)
                    {
                        pointToCertificate = _cryptoNativeApi.CertEnumCertificatesInStore(store.DangerousGetHandle(), pointToCertificate);

                        if (pointToCertificate.Equals(IntPtr.Zero))
                            break;

                        // The kept certificate is built from a duplicate, because the enumeration
                        // pointer is handed back on the next call and cannot be owned by the
                        // result.
                        var dupSafeHandle = _cryptoNativeApi.CertDuplicateCertificateContext(pointToCertificate);
                        X509CertificateTx x509Cert = _certFactory.Create(dupSafeHandle);
                        _logger.LogInfo("Получили сертификат " + x509Cert.Thumbprint);
                        // The validator runs before matching, so a certificate that would match
                        // but fails validation is skipped and the search continues.
                        if (validator != null && !validator.TryValidate(x509Cert, out string msg))
                        {
                            x509Cert.Dispose();
                            continue;
                        }

                        if (x509Cert.IsEqualToCertFindParam(certFindParam))
                        {
                            // Returning here stops enumeration before it reaches zero, so the
                            // current enumerated context is freed explicitly; the returned object
                            // keeps its own duplicate.
                            _cryptoNativeApi.CertFreeCertificateContext(pointToCertificate);
                            return x509Cert;
                        }

                        x509Cert.Dispose();
                    }
                    // Reached only when enumeration ends without a match, which includes an empty
                    // store.
                    throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.StoreHelper_GetX509CertificateTx2ByParams_
                        , "Сертификат не был найден в представленном хранилище", _cryptoNativeApi.GetLastError), _logger);
                });

            }
            catch (Exception e)
            {
                throw LoggerHelper.LogException(new IxdeTroException(e, ErrorCodes.StoreHelper_GetX509CertificateTx2ByParams_, $"{e}"), _logger);
            }

        }

        /// <summary>
        /// Decodes a certificate from its encoded bytes; an invalid handle from the helper becomes
        /// an IxdeTroException, otherwise the factory takes over the handle and the caller owns the
        /// result.
        /// </summary>
        public X509CertificateTx GetX509Certificate2(byte[] byteArray)
        {
            SafeCertContextHandle certContextHandle = _cryptHelper.CreateCertFromByteArray(byteArray);

            if (certContextHandle.IsInvalid)
            {
                throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.StoreHelper_GetX509CertificateTx2_, 
                    "Не удалось создать объект сертификата из данных", _cryptoNativeApi.GetLastError), _logger);
            }

            return _certFactory.Create(certContextHandle);

        }

        /// <summary>
        /// Convert.FromBase64String throws FormatException for invalid text and
        /// ArgumentNullException for null. Both pass through unwrapped. A certificate that the
        /// validator rejects is released, and the call throws.
        /// </summary>
        public X509CertificateTx GetX509Certificate2(string base64str, IX509CertificateTx2Validator? validator = null)
        {
            var cert = GetX509Certificate2(Convert.FromBase64String(base64str));
            if (validator == null || validator.TryValidate(cert, out string msg))
                return cert;

            cert.Dispose();
            throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.StoreHelper_GetX509CertificateTx2_,
                $"Ошибка при проверке сертификата: {msg}", _cryptoNativeApi.GetLastError), _logger);
        }

        /// <summary>
        /// Opens the named store and passes every certificate accepted by the validator to
        /// certAction; the store is closed when iteration ends or fails.
        /// </summary>
        public void MakeIteratorX509CertByCert(AdditionalCertParams additionalCertParams, Action<X509CertificateTx> certAction, 
            IX509CertificateTx2Validator? validator = null)
        {
            try
            {
                StoreHandler(additionalCertParams.StoreLocation, additionalCertParams.NameOfStorage, (StoreHandle store) =>
                {
                    MakeIteratorX509CertByStore(certAction, store, validator);
                });
            }
            catch (Exception e)
            {
                throw LoggerHelper.LogException(new IxdeTroException(e, ErrorCodes.StoreHelper_GetX509CertificateTx2ByParams_, $"{e}"), _logger);
            }

        }


        /// <summary>
        /// Hands each certificate accepted by the validator to certAction, which takes ownership of
        /// it, while rejected certificates are disposed here. The store handle stays owned by the
        /// caller. An exception from certAction or from the native calls stops iteration and is
        /// rethrown wrapped.
        /// </summary>
        public void MakeIteratorX509CertByStore(Action<X509CertificateTx> certAction, StoreHandle storeHandle,
            IX509CertificateTx2Validator? validator = null)
        {
            var pointToCertificate = IntPtr.Zero;
            try
            {
                while (true)
                {
                    pointToCertificate = _cryptoNativeApi.CertEnumCertificatesInStore(storeHandle.DangerousGetHandle(), pointToCertificate);

                    if (pointToCertificate.Equals(IntPtr.Zero))
                        break;

                    var dupSafeHandle = _cryptoNativeApi.CertDuplicateCertificateContext(pointToCertificate);
                    X509CertificateTx cert = _certFactory.Create(dupSafeHandle);
                    _logger.LogInfo("Получили сертификат " + cert.Thumbprint);
                    if (validator != null && !validator.TryValidate(cert, out string msg))
                    {
                        cert.Dispose();
                    }
                    else
                    {
                        // certAction becomes responsible for disposing cert; this loop keeps no
                        // reference to it.
                        certAction(cert);
                    }
                }
            }
            catch (Exception e)
            {
                throw LoggerHelper.LogException(new IxdeTroException(e, ErrorCodes.StoreHelper_GetX509CertificateTx2ByParams_, $"{e}"), _logger);
            }
            finally
            {
                // The pointer is non-zero here only when an exception interrupted iteration, so
                // the context still held by the enumerator is freed; after a full run it is
                // already zero.
                if (!pointToCertificate.Equals(IntPtr.Zero))
                {
                    _cryptoNativeApi.CertFreeCertificateContext(pointToCertificate);
                }
            }

        }

        /// <summary>
        /// Opens a system store for the given location and name, runs storeAction on it and closes
        /// the store through the using block even if storeAction throws. A zero native handle means
        /// the open failed and raises OpenCertStoreException.
        /// </summary>
        public void StoreHandler(StoreLocation storeLocation, string? nameOfStore, Action<StoreHandle> storeAction)
        {
            IntPtr hCertStore = _cryptoNativeApi.CertOpenStore(CommonConst.CERT_STORE_PROV_SYSTEM, 0, IntPtr.Zero,
                UnsafeFindCertInStore.GetStoreLocationFlags(storeLocation), nameOfStore);

            if (hCertStore.Equals(IntPtr.Zero))
            {
                throw LoggerHelper.LogException(new OpenCertStoreException(_cryptoNativeApi.GetLastError), _logger);
            }

            StoreHandle storeHandle = new StoreHandle(hCertStore);
            using (storeHandle)
            {
                storeAction(storeHandle);
            }
        }

        /// <summary>
        /// Same open, check and close sequence as StoreHandler, but returns what storeAction
        /// produces; the store is closed before the result reaches the caller, so the result should
        /// not keep using the StoreHandle.
        /// </summary>
        public TResult StoreHandlerFunc<TResult>(StoreLocation storeLocation, string? nameOfStore, Func<StoreHandle, TResult> storeAction)
        {
            IntPtr hCertStore = _cryptoNativeApi.CertOpenStore(CommonConst.CERT_STORE_PROV_SYSTEM, 0, IntPtr.Zero,
                UnsafeFindCertInStore.GetStoreLocationFlags(storeLocation), nameOfStore);

            if (hCertStore.Equals(IntPtr.Zero))
            {
                throw LoggerHelper.LogException(new OpenCertStoreException(_cryptoNativeApi.GetLastError), _logger);
            }

            StoreHandle storeHandle = new StoreHandle(hCertStore);
            using (storeHandle)
            {
                return storeAction(storeHandle);
            }
        }

        /// <summary>
        /// Decodes a signed message, opens the certificate store inside it and collects every
        /// certificate the validator accepts. The message and store handles are disposed when the
        /// method returns, while the collected certificates stay with the caller.
        /// </summary>
        public IEnumerable<X509Certificate2Tx> GetCertsInfoFromStoreMsg(Stream msg, IX509CertificateTx2Validator? validator = null)
        {

            List<X509Certificate2Tx> storedCerts = new List<X509Certificate2Tx>();

            using SafeCryptMsgHandle hMsgPKCS = LoadMsgAndGetMsgHandleToDecode(msg);
            using StoreHandle store = GetStoreHandleFromMsg(hMsgPKCS);

            MakeIteratorX509CertByStore(cert => storedCerts.Add(cert), store, validator);

            return storedCerts;
        }

        public SafeCryptMsgHandle LoadMsgAndGetMsgHandleToDecode(Stream sign, Stream? content = null, uint dwMsgType = 0)
        {
            // Flags are non-zero only when detached content is supplied and non-empty; a null or
            // empty content stream leaves flags at 0, and the content is then ignored.
            uint flags = (content != null && content.Length != 0) ? 4u : 0;

            SafeCryptMsgHandleWithStream hMsg;

            MemoryStream? memStream = new MemoryStream();
            try
            {
                // Streaming decode is chosen for signatures over 4096 bytes or whenever content is
                // present; for example a 10000-byte signature with no content takes this branch
                // with flags 0, while a 2000-byte one takes the plain branch.
                if (sign.Length > 4096 || flags!=0)
                {
                    CMSG_STREAM_INFO streamInfo = _cryptHelper.CreateStreamInfo(sign.Length, memStream);
                    hMsg = new SafeCryptMsgHandleWithStream(_cryptoNativeApi.CryptMsgOpenToDecode(MsgEncodingType.X509_ANY,
                                    flags, dwMsgType, IntPtr.Zero, IntPtr.Zero, ref streamInfo, _tokenLogon));
                    // The stream info is stored on the handle wrapper so it stays referenced as
                    // long as the handle.
                    hMsg.SetStreamInfoPointers(streamInfo);
                }
                else
                {
                    hMsg = new SafeCryptMsgHandleWithStream(_cryptoNativeApi.CryptMsgOpenToDecode(MsgEncodingType.X509_ANY,
                        0, dwMsgType, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, _tokenLogon));
                }

                if (hMsg.IsInvalid)
                {
                    hMsg.Dispose();
                    throw LoggerHelper.LogException(new OpenMessageException(OpenMessageException.Direction.Decode, _cryptoNativeApi.GetLastError), _logger);
                }

                // Signature bytes are fed first and detached content second; content is read only
                // when flags selected it.
                _cryptHelper.ProcessAllStreamByCryptMsgUpdate(hMsg, sign);

                if (flags == 4)
                {
                    _cryptHelper.ProcessAllStreamByCryptMsgUpdate(hMsg, content);
                }

                // The caller owns the returned handle and must dispose it.
                return hMsg;
            }
            finally
            {
                if (memStream != null)
                {
                    memStream.Dispose();
                }
            }
        }

        /// <summary>
        /// Expects a message handle already filled by LoadMsgAndGetMsgHandleToDecode. It reads the
        /// message type into a 4-byte buffer, rejects anything but a signed message, then opens a
        /// store over the message handle. The caller owns the returned store.
        /// </summary>
        public StoreHandle GetStoreHandleFromMsg(SafeCryptMsgHandle hMsg)
        {
            int cbData = 4;
            CryptMsgType pvData = new CryptMsgType();
            if (!_cryptoNativeApi.CryptMsgGetParam(hMsg, CryptMsgParamType.Type, 0, ref pvData, ref cbData))
            {
                throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.CryptMsgGetParam_ParamType_SignerInfo,
                    "Не удалось получить параметр сообщения (тип сообщения)", _cryptoNativeApi.GetLastError), _logger);
            }
            if (pvData != CryptMsgType.Signed)
            {
                throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.CmsSignature_, "Ошибка: сообщение не является подписью!"), _logger);
            }

            StoreHandle SigningCerts = _cryptoNativeApi.CertOpenStore(new IntPtr(1), (uint)MsgEncodingType.X509_ANY,
                IntPtr.Zero, 32768u, hMsg.DangerousGetHandle());

            // An invalid store handle becomes an IxdeTroException whose text includes the Win32
            // message for the last error.
            if (SigningCerts.IsInvalid)
            {
                var ex = new IxdeTroException(ErrorCodes.CMSG_TRUSTED_FLAG,
                             "Ошибка открытия хранилища из криптосообщения: " + new Win32Exception(_cryptoNativeApi.GetLastError).Message,
                             _cryptoNativeApi.GetLastError);

                throw LoggerHelper.LogException(ex, _logger);
            }
            return SigningCerts;
        }
        /// <summary>
        /// Reads the whole stream into memory and passes it to CryptMsgUpdate as the final block in
        /// a single call; a false return raises IxdeTroException.
        /// </summary>
        private void WriteStreamToMsg(SafeCryptMsgHandle hMsg, Stream stream)
        {
            byte[] rawBytes = StreamConverter.ReadToEnd(stream);

            if (!_cryptoNativeApi.CryptMsgUpdate(hMsg, rawBytes, rawBytes.Length, true))
            {
                throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.CryptMsgUpdate_StoreHandle,
                    "Не удалось добавить данные контента в сообщение для открытия хранилища", _cryptoNativeApi.GetLastError), _logger);
            }
        }

        /// <summary>
        /// Message handle that also holds the stream info used for a streaming decode, keeping it
        /// referenced for the handle's lifetime.
        /// </summary>
        private class SafeCryptMsgHandleWithStream : SafeCryptMsgHandle
        {
            private CMSG_STREAM_INFO? m_StreamInfo;

            /// <summary>
            /// Takes over the native handle from the given wrapper and marks that wrapper invalid,
            /// so the handle is released once, through this object only.
            /// </summary>
            public SafeCryptMsgHandleWithStream(SafeCryptMsgHandle handle) : base(handle.DangerousGetHandle())
            {
                handle.SetHandleAsInvalid();
            }

            public void SetStreamInfoPointers(CMSG_STREAM_INFO streamInfo)
            {
                m_StreamInfo = streamInfo;
            }

            protected override bool ReleaseHandle()
            {
                // The stream info reference is dropped before the base class releases the native
                // message.
                m_StreamInfo = null;
                return base.ReleaseHandle();
            }
        }

    }
}
