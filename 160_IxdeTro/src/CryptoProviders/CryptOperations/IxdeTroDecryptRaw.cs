/*
 * Decrypts raw ciphertext with a session key and IV supplied by the caller, rather than parsing a
 * message format. The receiver's private key container is opened, and its key-exchange key is
 * combined with the sender's public key to import an agreement key. That agreement key unwraps the
 * session key blob. The IV and CFB mode are set on the unwrapped key before the stream is
 * decrypted into the destination. Each native handle is held in nested using blocks, so handles
 * are released in reverse order of creation. Any failure inside the try block is logged and
 * rethrown as NATIVE_DECRYPT_FAIL.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using IxdeTro.Extensions;
using IxdeTro.Helper;
using IxdeTro.Helper.Static;
using IxdeTro.Helper.StreamHelper;
using IxdeTro.Interface;
using IxdeTro.Interface.Crypt.DecryptOperations;
using IxdeTro.Interface.Data;
using IxdeTro.Interface.Data.InternalAbstract;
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

namespace IxdeTro.CryptoProviders.CryptOperations
{
    /// <inheritdoc cref="IIxdeTroDecryptRaw" />
    internal class IxdeTroDecryptRaw: IIxdeTroDecryptRaw
    {
        #region Private fields

        private readonly ITxCryptoNativeApi _cryptoNativeApi;
        private readonly ICryptHelper _cryptHelper;
        private readonly ITxCryptoTokenLogon _tokenLogon;
        private readonly ILoggerAdapter _logger;

        #endregion // Private fields

        #region Constructors

        public IxdeTroDecryptRaw(ITxCryptoNativeApi cryptoNativeApi, 
                                       ICryptHelper cryptHelper, 
                                       ITxCryptoTokenLogon tokenLogon, 
                                       ILoggerAdapter logger)
        {
            _cryptoNativeApi = cryptoNativeApi;
            _cryptHelper = cryptHelper;
            _tokenLogon = tokenLogon;
            _logger = logger;
        }

        #endregion // Constructors

        #region Public methods

        public void Decrypt(Stream sourceOf, 
                            Stream destination, 
                            X509Certificate2Tx sender, 
                            X509Certificate2Tx receiver, 
                            RawEncryptorParams keyAndVectorData)
        {
            #region Входные параметры

            // keyAndVectorData is read before the try block. A null value therefore escapes
            // without being wrapped in IxdeTroException.
            byte[] sessionKey = keyAndVectorData.SessionKey;
            // This is applied as the key's IV before decryption. A different IV gives different
            // plaintext in CFB mode.
            byte[] InitializeVector = keyAndVectorData.InitializeVector;
          
            #endregion // Входные параметры

            #region Инициализация

            IntPtr hProv = IntPtr.Zero;
            // Filled by CryptAcquireCertificatePrivateKey. Its value is not used afterwards, since
            // the exchange key is requested explicitly below.
            CryptKeySpec keySpec = default;
            bool lpfCallerFreeProv = false;
            // It starts as null so the finally block disposes the provider only if one was
            // created.
            SafeCryptProvHandle CProv = null;

            #endregion //Инициализация

            try
            {
                if (!StreamChecker.CheckStreamForWorkWithLength(sourceOf))
                    throw LoggerHelper.LogException(new TxArgumentException(nameof(sourceOf)), _logger);

                if (!StreamChecker.CheckStreamForWork(destination))
                    throw LoggerHelper.LogException(new TxArgumentException(nameof(destination)), _logger);

                // Both certificates are checked before any native call. Failures here are wrapped
                // like the rest of the try block.
                sender.CheckCertificate(nameof(sender), _logger);
                receiver.CheckCertificate(nameof(receiver), _logger);
                
                #region Декриптование данных

                // Opens the private key container of the receiver certificate. Every key created
                // below is imported into this provider.
                var lastErr = _cryptoNativeApi.CryptAcquireCertificatePrivateKey(
                        receiver.InnerHandle as SafeCertContextHandle,
                        CryptAcquireCertificatePrivateKeyFlags.None,
                        IntPtr.Zero,
                        ref hProv,
                        ref keySpec,
                        ref lpfCallerFreeProv,
                        _tokenLogon);
                if (!lastErr)
                    throw LoggerHelper.LogException(new PrivateKeyNotFoundException(_cryptoNativeApi.GetLastError), _logger);

                // The provider handle is disposed in the finally block, after all the key handles
                // have been released.
                CProv = new SafeCryptProvHandle(hProv, false);

                #region Импортрование ключевой пары получателя

                // Takes the key-exchange key from the receiver's container, whatever the error
                // text says. It is the private half used to derive the agreement key.
                if (!_cryptoNativeApi.CryptGetUserKey(
                        CProv,
                        CryptKeySpec.CERT_AT_KEYEXCHANGE,
                        out var hCryptKey1))
                    throw LoggerHelper.LogException(
                        new IxdeTroException(
                        ErrorCodes.CANNOT_GET_KEY,
                        "Не удалось получить ключ AT_KEYEXCHANGE отправителя",
                                                   _cryptoNativeApi.GetLastError), _logger);
                using (hCryptKey1)
                {
                    // This is an empty handle that CryptImportPublicKeyInfo fills by reference.
                    SafeKeyHandle hPublicKey2 = new SafeKeyHandle();

                    // Copies the sender certificate's SubjectPublicKeyInfo into unmanaged memory.
                    // The pointer from DangerousGetHandle is valid only inside this using block.
                    using (var pkBlob2 = MarshalHelper.GetIntPtr<CERT_PUBLIC_KEY_INFO>(
                        ((CERT_INFO)Marshal.PtrToStructure(
                            sender.GetCertContext().pCertInfo, typeof(CERT_INFO))!).SubjectPublicKeyInfo)!)
                    {
                        // Imports the sender's public key, not the receiver's, into the receiver's
                        // provider.
                        if (!_cryptoNativeApi.CryptImportPublicKeyInfo(
                            CProv,
                            MsgEncodingType.PKCS_7_ASN_ENCODING,
                            pkBlob2.DangerousGetHandle(),
                            ref hPublicKey2))
                            throw LoggerHelper.LogException(
                                new IxdeTroException(
                                    ErrorCodes.CANNOT_GET_KEY,
                                    "Не удалось импортировать открытый ключ получателя",
                                    _cryptoNativeApi.GetLastError),
                                _logger);

                        using (hPublicKey2)
                        {
                            // Формируем двоичный ключ потомка (openpass)
                            byte[] publicKeyBlob = _cryptHelper.CryptExportKeySupport(
                                hKey: hPublicKey2,
                                hExpKey: SafeKeyHandle.InvalidHandle,
                                dwBlobType: CryptExportKeyBlobType.PUBLICKEYBLOB,
                                dwFlags:  0,
                                nameOfFunc: "открытый ключ получателя");

                            // Importing the sender's public key blob with the receiver's exchange
                            // key as the import key produces the agreement key used to unwrap the
                            // session key.
                            if (!_cryptoNativeApi.CryptImportKey(
                                CProv,
                                publicKeyBlob,
                                publicKeyBlob.Length,
                                hCryptKey1,
                                0,
                                out SafeKeyHandle hNewKey))
                                throw LoggerHelper.LogException(new IxdeTroException(
                                    ErrorCodes.CANNOT_GET_KEY,
                                    "Не удалось получить ключ обмена (ключ согласования)",
                                    _cryptoNativeApi.GetLastError), _logger);
                            using (hNewKey)
                            {
                                // sessionKey must be a key blob wrapped under this agreement key.
                                // The result is the symmetric key that decrypts the data.
                                if (!_cryptoNativeApi.CryptImportKey(
                                    CProv,
                                    sessionKey,
                                    sessionKey.Length,
                                    hNewKey,
                                    0,
                                    out SafeKeyHandle phTempKey))
                                    throw LoggerHelper.LogException(new IxdeTroException(
                                        ErrorCodes.CANNOT_GET_KEY,
                                        "Не удалось получить ключ обмена (ключ согласования)",
                                        _cryptoNativeApi.GetLastError), _logger);

                                using (phTempKey)
                                {
                                    #region Set encryption parameters

                                    // The IV and the cipher mode must both be set before
                                    // CryptDecryptProcessForStream runs, because the key is used
                                    // exactly as configured.
                                    _cryptHelper.CryptSetKeyParamSupport(
                                        phTempKey,
                                        CryptGetKeyParamFlags.KP_IV,
                                        InitializeVector,
                                        0,
                                        nameOfValue: "вектор инициализации");
                                    // The mode is passed as the four-byte encoding of the enum
                                    // value.
                                    _cryptHelper.CryptSetKeyParamSupport(
                                        phTempKey,
                                        CryptGetKeyParamFlags.KP_MODE,
                                        BitConverter.GetBytes((int)GostCipherMode.CRYPT_MODE_CFB),
                                        0,
                                        nameOfValue: "режим блочного шифрования");

                                    #endregion // Set encryption parameters

                                    // Reads sourceOf and writes plaintext to destination. The
                                    // usings around it release phTempKey, hNewKey, hPublicKey2,
                                    // pkBlob2 and hCryptKey1, in that order.
                                    _cryptHelper.CryptDecryptProcessForStream(phTempKey, sourceOf, destination);
                                }
                            }
                        }
                    }
                }

                #endregion // Импортрование ключевой пары получателя

                #endregion // Декриптование данных
            }
            catch (Exception e)
            {
                // The original exception is kept as the inner exception and its text goes into the
                // message, so native error details survive the wrapping.
                throw LoggerHelper.LogException(
                    new IxdeTroException(
                        e,
                        ErrorCodes.NATIVE_DECRYPT_FAIL,
                        $"Ошибка при распаковке данных [{e}]"),
                    _logger);
            }
            finally
            {
                CProv?.Dispose();
            }
        }

        #endregion // Public methods
    }
}
