/*
 * Decrypts a CMS/PKCS#7 enveloped message from one stream into another by feeding it to the native
 * message API in streaming mode. Decrypted content is not returned; it reaches decrData through
 * the output callback held in the stream info. After the message is opened, the code walks the
 * recipient list and looks each recipient's serial number up in the certificate store. The first
 * recipient whose private key can be acquired supplies the key for the decrypt control call. The
 * rest of the input is then pushed through the message handle. Any failure is logged and rethrown
 * as an IxdeTroException.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using IxdeTro.Helper;
using IxdeTro.Helper.Static;
using IxdeTro.Helper.StreamHelper;
using IxdeTro.Interface;
using IxdeTro.Interface.Crypt.DecryptOperations;
using IxdeTro.Interface.Data;
using IxdeTro.Interface.Enums;
using IxdeTro.Interface.Exceptions;
using IxdeTro.InternalInterfaces;
using IxdeTro.Model;
using IxdeTro.Model.Internal;
using NativeLibs.Interfaces;
using NativeLibs.Interfaces.CommonObject;
using NativeLibs.Interfaces.CommonObject.CommonStructure;
using NativeLibs.Interfaces.CommonObject.Enums;
using NativeLibs.Interfaces.Enums;
using NativeLibs.Interfaces.Handles;
// ReSharper disable UnusedMember.Local

namespace IxdeTro.CryptoProviders.CryptOperations
{
    internal class IxdeTroDecryptPkcs7 : IIxdeTroDecryptPkcs7
    {
        #region Private fields

        /// <summary>
        /// Native crypto entry points. The shared last-error value is read from here for exception
        /// codes.
        /// </summary>
        private readonly ITxCryptoNativeApi _cryptoNativeApi;
        private readonly ICryptHelper _cryptHelper;
        private readonly IStoreHelper _storeHelper;
        /// <summary>
        /// Passed to every native call that may need a token logon.
        /// </summary>
        private readonly ITxCryptoTokenLogon _tokenLogon;
        private readonly ILoggerAdapter _logger;

        #endregion // Private fields

        #region Constructors

        public IxdeTroDecryptPkcs7(ITxCryptoNativeApi cryptoNativeApi, ICryptHelper cryptHelper, IStoreHelper storeHelper, ITxCryptoTokenLogon tokenLogon, ILoggerAdapter logger)
        {
            _cryptoNativeApi = cryptoNativeApi;
            _cryptHelper = cryptHelper;
            _storeHelper = storeHelper;
            _tokenLogon = tokenLogon;
            _logger = logger;
        }

        #endregion // Constructors

        #region Public methods

        /// <summary>
        /// Any failure, including a bad stream argument, is rethrown as a IxdeTroException
        /// with NATIVE_DECRYPT_FAIL.
        /// </summary>
        public void Decrypt(Stream encrData, 
                            Stream decrData)
        {
            // Holds the last certificate found in the store. The finally block disposes it, on
            // success and on failure alike.
            X509CertificateTx mCert = null;

            #region Инициализация

            IntPtr hProv = IntPtr.Zero;
            // This value, hProv and lpfCallerFreeProv are passed by reference to
            // CryptAcquireCertificatePrivateKey for each candidate recipient.
            CryptKeySpec keySpec = CryptKeySpec.CERT_NCRYPT_KEY_SPEC;
            bool lpfCallerFreeProv = false;

            #endregion // Инициализация

            mCert = null;

            try
            {
                // The input must be usable and have a known length, because that length goes into
                // the stream info below.
                if (!StreamChecker.CheckStreamForWorkWithLength(encrData))
                    throw LoggerHelper.LogException(new TxArgumentException(nameof(encrData)), _logger);

                if (!StreamChecker.CheckStreamForWork(decrData))
                    throw LoggerHelper.LogException(new TxArgumentException(nameof(decrData)), _logger);

                #region Открыть CMS\PKCS#7 сообщения

                // Ties the total input length to the output stream. fStreamInfo must stay alive
                // until every update call has finished.
                CMSG_STREAM_INFO fStreamInfo = _cryptHelper.CreateStreamInfo(encrData.Length, decrData);

                var hMsg = _cryptoNativeApi.CryptMsgOpenToDecode(
                    MsgEncodingType.PKCS_7_ASN_ENCODING | MsgEncodingType.X509_ASN_ENCODING,
                    0,
                    0,
                    IntPtr.Zero,
                    IntPtr.Zero,
                    ref fStreamInfo,
                    _tokenLogon);
                // An invalid handle means the native open failed. The last native error is carried
                // in the OpenMessageException.
                if (hMsg.IsInvalid)
                    throw LoggerHelper.LogException(
                        new OpenMessageException(
                            OpenMessageException.Direction.DECRYPT,
                            _cryptoNativeApi.GetLastError),
                        _logger);

                // The key handle's using block is nested inside this one, so the key is released
                // before the message handle.
                using (hMsg)
                {
                    #region Расшифровка ключевого контейнера

                    // dwRecipientIndex and hKey are filled in only when a recipient's private key
                    // is acquired. Until then hKey stays null, and the check after the loop relies
                    // on that.
                    CMSG_CTRL_DECRYPT_PARA decrPara = new CMSG_CTRL_DECRYPT_PARA
                    {
                        dwKeySpec = 0x1, // AT_KEYEXCHANGE
                        cbSize = Marshal.SizeOf(typeof(CMSG_CTRL_DECRYPT_PARA))
                    };

                    #region Try to search for certificate, witch was used for encryption

                    // This must succeed before any recipient parameter is queried. If it fails,
                    // decryption stops with FAIL_FIND_ALG_FOR_MESSAGE.
                    if (!_cryptHelper.TryFindAlgoritmForMessage(hMsg, encrData))
                        throw LoggerHelper.LogException(
                            new IxdeTroException(
                                ErrorCodes.FAIL_FIND_ALG_FOR_MESSAGE,
                                _cryptoNativeApi.GetLastError),
                            _logger);

                    // A failed read keeps the same index while more data can be fed, so that
                    // recipient is retried; once no data is left, the index moves on.
                    int currretCertDecrIndex = 0;
                    // This stays null until the count parameter can be read. A null count makes
                    // the loop condition at the bottom false, so the loop ends once the input is
                    // exhausted.
                    int? recipientCount = null;

                    while (true)
                    {
                        byte[] serialBytes = null;
                        bool recipientInfoReceived;
                        try
                        {
                            // The count is read only once. While it is unavailable, the request is
                            // repeated on later passes, after more data has been fed.
                            if (recipientCount == null)
                            {
                                var recipEncoded = _cryptHelper.CryptMsgGetParamSupport(
                                        hMsg: hMsg,
                                        paramType: CryptMsgParamType.CMSG_RECIPIENT_COUNT_PARAM,
                                        index: 0,
                                        nameOfValue: "количестве сертификатов получателей сообщения");
                                // The count is decoded as a 32-bit integer, so any size other than
                                // four bytes is rejected.
                                if (recipEncoded.Length != 4)
                                    throw LoggerHelper.LogException(
                                        new IxdeTroException(
                                            ErrorCodes.INVALID_SIZE_OF_DATA,
                                            "Получен недопустимый размер параметра кол-ва получателей сообщения",
                                            0),
                                        _logger);

                                // BitConverter uses the machine's byte order.
                                recipientCount = BitConverter.ToInt32(recipEncoded, 0);
                            }

                            // A failure in either parameter read lands in the catch below. It is
                            // treated as the recipient info not being available yet.
                            serialBytes = _cryptHelper.CryptMsgGetParamSupport(
                                    hMsg: hMsg,
                                    paramType: CryptMsgParamType.CMSG_RECIPIENT_INFO_PARAM,
                                    index: currretCertDecrIndex,
                                    nameOfValue: " сертификате из зашифрованного документа");
                            recipientInfoReceived = true;
                        }
                        catch
                        {
                            recipientInfoReceived = false;
                        }

                        if (recipientInfoReceived)
                        {
                            // Получена информация об ISSUER сертификата, которым было зашифровано
                            CERT_INFO internalCof = CertHelper.ByteArrayToStructure<CERT_INFO>(serialBytes);

                            // The serial number is normalized into the form used for the store
                            // search by serial below.
                            string serialNumber = CertHelper.NormalizeSerialNumber(internalCof);

                            try
                            {
                                // A failed store lookup is swallowed, so that recipient is skipped
                                // rather than aborting decryption.
                                mCert = _storeHelper.GetX509Certificate2ByParam(
                                    new CertFindParam
                                    {
                                        DataToSearch = serialNumber,
                                        TypeToSearchBy = CertParams.EBYSERIAL
                                    }, new AdditionalCertParams());
                            }
                            catch
                            {
                                // ignored
                            }

                            if (mCert != null && !mCert.InnerHandle.IsInvalid)
                            {
                                // The first recipient whose private key can be acquired wins. Its
                                // index and provider handle go into decrPara, and the loop exits.
                                if (_cryptoNativeApi.CryptAcquireCertificatePrivateKey(
                                    mCert.Handle,
                                    CryptAcquireCertificatePrivateKeyFlags.CommonFlags,
                                    IntPtr.Zero,
                                    ref hProv,
                                    ref keySpec,
                                    ref lpfCallerFreeProv,
                                    _tokenLogon))
                                {
                                    decrPara.dwRecipientIndex = currretCertDecrIndex;
                                    decrPara.hKey = new SafeCryptProvHandle(hProv, false);
                                    break;
                                }
                            }

                            // The certificate was missing or its key was not usable, so the next
                            // recipient is tried. For example, with two recipients where the first
                            // is unknown, the index moves from 0 to 1.
                            currretCertDecrIndex++;
                        }

                        // While input remains, one more block is fed and the loop repeats, either
                        // to retry an unavailable read or to try the next index. If feeding fails,
                        // control falls through to the end checks.
                        if (encrData.Position != encrData.Length) 
                        {
                            if (_cryptHelper.ProcessNextOneBlockOfData(hMsg, encrData))
                                continue;
                        }
                        
                        // With no data left to feed, an unreadable recipient is skipped so the
                        // loop cannot spin on it.
                        if (!recipientInfoReceived)
                            currretCertDecrIndex++;

                        // Stops after the last recipient. For example, with recipientCount 2 the
                        // loop ends when the index reaches 2. It also stops at once if the count
                        // was never read.
                        if (!(currretCertDecrIndex < recipientCount))
                            break;
                    }


                    // A null or invalid hKey means no recipient's key was found, so decryption
                    // cannot go on.
                    if (decrPara.hKey == null || decrPara.hKey.IsInvalid)
                        throw LoggerHelper.LogException(
                            new PrivateKeyNotFoundException(_cryptoNativeApi.GetLastError),
                            _logger);

                    #endregion  // Try to search for certificate, witch was used for encryption

                    #endregion // Расшифровка ключевого контейнера

                    _logger.LogInfo("Расшифровка данных");

                    // mCert is non-null here, because hKey can only be set on the path where a
                    // certificate was found.
                    _logger.LogInfo("Отпечаток сертификата: " + mCert!.Thumbprint);

                    using (decrPara.hKey)
                    {
                        // The decrypt control must come before the remaining updates. Only after
                        // it can the native side turn the ciphertext into output.
                        if (!_cryptoNativeApi.CryptMsgControl(hMsg,
                            2,
                            2, // CMSG_CTRL_DECRYPT
                            ref decrPara))
                            throw LoggerHelper.LogException(
                                new IxdeTroException(
                                    ErrorCodes.NATIVE_DECRYPT_FAIL,
                                    "Не удалось расшифровать сообщение",
                                    _cryptoNativeApi.GetLastError),
                                _logger);

                        // Feeds the rest of encrData. The plaintext is written to decrData through
                        // the stream callback.
                        _cryptHelper.ProcessAllStreamByCryptMsgUpdate(hMsg, encrData);
                    }
                }
                // The native side holds only a function pointer to the output callback.
                GC.KeepAlive(fStreamInfo.pfnStreamOutput);

                #endregion
                
            }
            catch (Exception exc)
            {
                // Every exception from the try block is wrapped with NATIVE_DECRYPT_FAIL,
                // including those already logged and thrown above. The original exception is kept
                // as the inner exception and its text goes into the message.
                throw LoggerHelper.LogException(
                    new IxdeTroException(
                        exc,
                        ErrorCodes.NATIVE_DECRYPT_FAIL,
                        $"Ошибка дешифровки данных [{exc}]"),
                    _logger);
            }
            finally
            {
                
                // Disposes only the last certificate assigned during the search.
                mCert?.Dispose();
            }
        }

        #endregion // Public methods
    }
}
