/*
 * Produces a bare signature over a stream's contents with the certificate's private key, through
 * native CryptoAPI-style calls, and writes only the signature bytes to the output stream. SignData
 * validates the streams and the certificate, acquires the key's provider handle and imports the
 * certificate's public key. It then picks the hash algorithm from the certificate's info, hashes
 * the whole content in memory and signs the hash in two calls. Every failure, including the
 * argument checks, is logged and rethrown as IxdeTroException with SIGNED_HASH_NATIVE_ERROR, with
 * the original kept as the inner exception.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using NativeLibs.Interfaces;
using NativeLibs.Interfaces.CommonObject.CommonStructure;
using NativeLibs.Interfaces.Handles;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Extensions;
using IxdeTro.Helper;
using IxdeTro.Helper.Static;
using IxdeTro.Helper.StreamHelper;
using IxdeTro.Interface;
using IxdeTro.Interface.Exceptions;
using IxdeTro.InternalInterfaces;

namespace IxdeTro.CryptoProviders.SignOperations
{
    internal class IxdeTroSignRaw : IIxdeTroSignRaw
    {
        private readonly ITxCryptoNativeApi _cryptoNativeApi;
        private readonly ITxCryptoTokenLogon _tokenLogon;
        private readonly ILoggerAdapter _logger;

        public IxdeTroSignRaw(ITxCryptoNativeApi cryptoNativeApi, ITxCryptoTokenLogon tokenLogon, ILoggerAdapter logger)
        {
            _cryptoNativeApi = cryptoNativeApi;
            _tokenLogon = tokenLogon;
            _logger = logger;
        }

        public void SignData(Stream contentToSign, Stream signedData, X509Certificate2Tx certificate)
        {
            try
            {
                _logger.LogInfo("Подпись данных");
                _logger.LogInfo($"Отпечаток сертификата: {certificate.Thumbprint}");

                // These checks sit inside the try, so a failing stream produces the outer
                // IxdeTroException, whose inner exception carries the specific error.
                if (!StreamChecker.CheckStreamForWorkWithLength(contentToSign))
                    throw LoggerHelper.LogException(new TxArgumentException(nameof(contentToSign)), _logger);

                if (!contentToSign.CanRead)
                    throw LoggerHelper.LogException(
                        new IxdeTroException(ErrorCodes.UNABLE_READ_INPUT_DATA_STREAM),
                        _logger);

                if (!signedData.CanWrite)
                    throw LoggerHelper.LogException(
                        new IxdeTroException(ErrorCodes.ENCRYPTED_MESSAGE_UNABLE_WRITE_DATA_STREAM),
                        _logger);

                certificate.CheckCertificate(nameof(certificate), _logger);

                // Reads the native certificate context behind the handle; its pCertInfo pointer is
                // used below to read the CERT_INFO structure.
                var certContext = CertHelper.CreateCertContextFromPtr(certificate.InnerHandle.DangerousGetHandle());


                var sPtr = IntPtr.Zero;
                var cki = NativeLibs.Interfaces.Enums.CryptKeySpec.AT_NONE;
                var pCallerFreeProv = false;

                // Fails when the native call returns false or leaves the provider pointer zero. On
                // success, cki holds the key spec that both CryptSignHash calls pass later.
                if (!_cryptoNativeApi.CryptAcquireCertificatePrivateKey(certificate.InnerHandle as SafeCertContextHandle,
                        NativeLibs.Interfaces.Enums.CryptAcquireCertificatePrivateKeyFlags.None,
                        IntPtr.Zero, ref sPtr, ref cki, ref pCallerFreeProv, _tokenLogon) || sPtr.IsZeroPtr())
                {
                    throw LoggerHelper.LogException(new PrivateKeyNotFoundException(_cryptoNativeApi.GetLastError),
                        _logger);
                }

                // The provider handle lives until the method returns, so it outlives the hash
                // handle created from it, which the inner using releases first.
                using var sHandle = new SafeCryptProvHandle(sPtr, false);

                var cert_info =
                    (CERT_INFO)Marshal.PtrToStructure(certContext.pCertInfo, typeof(CERT_INFO));

                // Unmanaged memory sized for CERT_PUBLIC_KEY_INFO receives a copy of the subject
                // public key info, because CryptImportPublicKeyInfo takes a pointer. The finally
                // block frees it on every path, including exceptions.
                var pPinfo = Marshal.AllocHGlobal(
                    Marshal.SizeOf<CERT_PUBLIC_KEY_INFO>(cert_info.SubjectPublicKeyInfo));

                try
                {

                    // false, because the freshly allocated block holds no earlier structure that
                    // would need freeing first.
                    Marshal.StructureToPtr(cert_info.SubjectPublicKeyInfo, pPinfo, false);

                    if (!_cryptoNativeApi.CryptImportPublicKeyInfo(sHandle,
                            NativeLibs.Interfaces.CommonObject.CryptOpenStoreConstants.X509_ASN_ENCODING, pPinfo,
                            out SafeKeyHandle hKey))
                    {
                        throw LoggerHelper.LogException(
                            new IxdeTroException(
                                ErrorCodes.CRYPT_GET_PUBLIC_KEY_ERROR /*56*/,
                                "Не удалось получить ключ",
                                _cryptoNativeApi.GetLastError), _logger);
                    }

                    // The hash algorithm for CryptCreateHash comes from the certificate's info
                    // through CryptParamSelector, not from a caller argument.
                    var selector = new CryptParamSelector();
                    selector.InitializeCryptParams(cert_info);

                    var childHandle = new SafeKeyHandle();
                    if (!_cryptoNativeApi.CryptCreateHash(
                            sHandle, selector.HashAlgorithm, childHandle,
                            NativeLibs.Interfaces.CommonObject.CryptCreateHashFlags.None, out SafeHashHandle pHash))
                    {
                        throw LoggerHelper.LogException(
                            new IxdeTroException(
                                ErrorCodes.HASH_NATIVE_ERROR /*32*/,
                                "Не удалось получить хеш",
                                _cryptoNativeApi.GetLastError), _logger);
                    }

                    using (pHash)
                    {
                        // Rewinds seekable streams so hashing starts at the first byte; the buffer
                        // below is still sized from contentToSign.Length.
                        if (contentToSign.CanSeek)
                        {
                            contentToSign.Position = 0;
                        }

                        // Buffers the whole content in one array. Read may return fewer bytes than
                        // requested, so the loop adds them up until the buffer is full or Read
                        // returns 0. For example, reads of 6000 and then 4000 bytes fill a
                        // 10000-byte buffer with count 10000. Only count bytes are hashed.
                        byte[] source = new byte[contentToSign.Length];
                        int count = 0;
                        int read;
                        while (count < source.Length &&
                               (read = contentToSign.Read(source, count, source.Length - count)) > 0)
                            count += read;

                        if (!_cryptoNativeApi.CryptHashData(pHash, source, count, 0))
                        {
                            // Thrown without LoggerHelper; the outer catch still logs it when it
                            // wraps the exception.
                            throw new IxdeTroException(ErrorCodes.HASH_DATA_NATIVE_ERROR /*60*/,
                                _cryptoNativeApi.GetLastError);
                        }

                        // CryptSignHash is called twice. The first call passes a null buffer, so
                        // the native side writes the required signature size into pbSignature. The
                        // second call passes a buffer of that size to receive the signature.
                        var pbSignature = 0;
                        if (!_cryptoNativeApi.CryptSignHash(
                                pHash, cki, null,
                                NativeLibs.Interfaces.Enums.CryptSignAndVerifyHashFlags.None, null, ref pbSignature))
                        {
                            throw LoggerHelper.LogException(
                                new IxdeTroException(
                                    ErrorCodes.SIGNED_HASH_NATIVE_ERROR /*61*/,
                                    "Ошибка при подписи хеша",
                                    _cryptoNativeApi.GetLastError), _logger);
                        }

                        var binarData = new byte[pbSignature];
                        if (!_cryptoNativeApi.CryptSignHash(
                                pHash, cki, null,
                                NativeLibs.Interfaces.Enums.CryptSignAndVerifyHashFlags.None, binarData, ref pbSignature))
                        {
                            throw LoggerHelper.LogException(
                                new IxdeTroException(
                                    ErrorCodes.SIGNED_HASH_NATIVE_ERROR /*61*/,
                                    "Ошибка при подписи хеша",
                                    _cryptoNativeApi.GetLastError), _logger);
                        }

                        // Writes the whole signature buffer, sized by the first call, at the
                        // output stream's current position, and does not reset that position
                        // afterwards.
                        signedData.Write(binarData, 0, binarData.Length);
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(pPinfo);
                }

            }
            catch (Exception e)
            {
                throw LoggerHelper.LogException(new IxdeTroException(e,
                        ErrorCodes.SIGNED_HASH_NATIVE_ERROR /*61*/,
                        $"Ошибка при подписи данных [{e}]"), _logger);
            }

        }

    }
}
