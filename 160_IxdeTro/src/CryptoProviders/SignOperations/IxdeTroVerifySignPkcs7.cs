/*
 * Checks PKCS#7 signatures and extracts signed content through the native crypto API.
 * VerifyAttached and VerifyDetached both go through Verify. Verify decodes the message, adding the
 * detached content when there is one, and takes the certificate store embedded in it. It then
 * passes both handles to CheckSignHelper, which checks them against certsForCheck.
 * UnpackSignedFile decodes in streaming mode and writes the inner content to another stream.
 * Failures are wrapped in IxdeTroException with PkcsStore_VerifySignature_ERROR.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NativeLibs.Interfaces;
using NativeLibs.Interfaces.Enums;
using NativeLibs.Interfaces.Handles;
using IxdeTro.Extensions;
using IxdeTro.Helper;
using IxdeTro.Helper.StreamHelper;
using IxdeTro.Interface;
using IxdeTro.Interface.Data.CheckSignDto;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Interface.Exceptions;
using IxdeTro.InternalInterfaces;

namespace IxdeTro.CryptoProviders.SignOperations
{
    /// <summary>
    /// Проверка подписи PKCS#7 и извлечение подписанных данных.
    /// </summary>
    internal class IxdeTroVerifySignPkcs7 : IIxdeTroVerifySignPkcs7
    {
        private readonly ITxCryptoNativeApi _cryptoNativeApi;
        private readonly ICryptHelper _cryptHelper;
        private readonly IStoreHelper _storeHelper;
        private readonly ITxCryptoTokenLogon _tokenLogon;
        private readonly IX509CertificateFactory _certFactory;
        private readonly ILoggerAdapter _logger;

        public IxdeTroVerifySignPkcs7(ITxCryptoNativeApi cryptoNativeApi, ICryptHelper cryptHelper, IStoreHelper storeHelper,
            ITxCryptoTokenLogon tokenLogon, IX509CertificateFactory certFactory, ILoggerAdapter logger)
        {
            _cryptoNativeApi = cryptoNativeApi;
            _cryptHelper = cryptHelper;
            _storeHelper = storeHelper;
            _tokenLogon = tokenLogon;
            _certFactory = certFactory;
            _logger = logger;
        }

        public IVerifyResult VerifyAttached(Stream signedContent, IEnumerable<X509Certificate2Tx> certsForCheck)
        {
            // A null content stream tells Verify that the signed data are inside the signature
            // itself.
            return Verify(signedContent, null, certsForCheck);
        }

        public IVerifyResult VerifyDetached(Stream content, Stream sign, IEnumerable<X509Certificate2Tx> certsForCheck)
        {
            // Only the detached content is checked here; Verify checks the signature stream for
            // both paths.
            if (!StreamChecker.CheckStreamForWorkWithLength(content))
                throw new TxArgumentException(nameof(content)).LogException(_logger);

            return Verify(sign, content, certsForCheck);
        }

        /// <summary>
        /// Подпись читается с текущей позиции потока, отсоединенные данные - после нее.
        /// </summary>
        private IVerifyResult Verify(Stream sign, Stream content, IEnumerable<X509Certificate2Tx> certsForCheck)
        {
            if (!StreamChecker.CheckStreamForWorkWithLength(sign))
                throw new TxArgumentException(nameof(sign)).LogException(_logger);

            try
            {
                // For attached signatures content is null, and the data come from the message.
                var cryptMsgHandle = _storeHelper.LoadMsgAndGetMsgHandleToDecode(sign, content);
                StoreHandle storeHandle;
                try
                {
                    storeHandle = _storeHelper.GetStoreHandleFromMsg(cryptMsgHandle);
                }
                catch
                {
                    // The message handle is released here only on this failure path, because it
                    // has not yet been handed to CheckSignHelper.
                    cryptMsgHandle.Dispose();
                    throw;
                }

                // The helper owns both handles from here on and is disposed when the try block
                // ends, after CheckSign has built its result.
                using var checkSignHelper = new CheckSignHelper(_cryptoNativeApi, storeHandle, cryptMsgHandle,
                    _certFactory, _logger)
                {
                    CertsForCheck = certsForCheck
                };
                return checkSignHelper.CheckSign();
            }
            catch (Exception e)
            {
                throw new IxdeTroException(e, ErrorCodes.PkcsStore_VerifySignature_ERROR,
                    $"Ошибка при проверке подписи [{e}]").LogException(_logger);
            }
        }

        public void UnpackSignedFile(Stream signedContent, Stream unpackContent)
        {
            if (!StreamChecker.CheckStreamForWorkWithLength(signedContent))
                throw new TxArgumentException(nameof(signedContent)).LogException(_logger);

            if (!StreamChecker.CheckStreamForWork(unpackContent))
                throw new TxArgumentException(nameof(unpackContent)).LogException(_logger);

            try
            {
                // The decoded content is written to unpackContent through the stream callback.
                var streamInfo = _cryptHelper.CreateStreamInfo(signedContent.Length, unpackContent);
                // streamInfo, built from the total length of signedContent, is passed by reference
                // and the message is opened with the token logon. An invalid handle becomes
                // OpenMessageException carrying the native last error.
                using var hMsg = _cryptoNativeApi.CryptMsgOpenToDecode(MsgEncodingType.X509_ANY, 0, 0, IntPtr.Zero,
                    IntPtr.Zero, ref streamInfo, _tokenLogon);
                if (hMsg.IsInvalid)
                    throw new OpenMessageException(OpenMessageException.Direction.Decode, _cryptoNativeApi.GetLastError);

                _cryptHelper.ProcessAllStreamByCryptMsgUpdate(hMsg, signedContent);
                // Keeps the callback delegate reachable until all data have been fed, so the
                // garbage collector cannot reclaim it while native code may still call it.
                GC.KeepAlive(streamInfo.pfnStreamOutput);
            }
            catch (Exception e)
            {
                throw new IxdeTroException(e, ErrorCodes.PkcsStore_VerifySignature_ERROR,
                    $"Ошибка при извлечении подписанных данных [{e}]").LogException(_logger);
            }
        }
    }
}
