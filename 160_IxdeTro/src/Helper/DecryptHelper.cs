/*
 * Decrypts an encrypted payload into a caller-supplied stream, using a session key recovered from
 * an encrypted key blob and a certificate's private key. Both DecryptXml overloads split
 * bEncryptedKey into a simple blob and a pointer to the sender's public key info.
 * AcquireSessionKey combines that public key with the certificate's key-exchange private key into
 * an agreement key, which unwraps the simple blob into a session key set to CBC mode.
 * DecryptStreamWithSessionKey then takes the IV from the front of the data and streams the
 * remainder through that key into destination. The list overload tries certificates in order; the
 * single-certificate overload lets any failure propagate.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using NativeLibs.Interfaces;
using NativeLibs.Interfaces.CommonObject;
using NativeLibs.Interfaces.CommonObject.CommonStructure;
using NativeLibs.Interfaces.CommonObject.Enums;
using NativeLibs.Interfaces.Enums;
using NativeLibs.Interfaces.Handles;
using IxdeTro.Extensions;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Interface.Exceptions;
using IxdeTro.InternalInterfaces;
using IxdeTro.SignHashHelper;
namespace IxdeTro.Helper
{
    /// <summary>
    /// Класс DecryptHelper для работы с дешифрованием файла
    /// </summary>
    internal partial class DecryptHelper : IDecryptHelper
    {
        private readonly ITxCryptoNativeApi _cryptoNativeApi;
        private readonly ICryptHelper _cryptHelper;
        private readonly ILoggerAdapter _logger;
        private readonly ITxCryptoTokenLogon _tokenLogon;

        public DecryptHelper(ITxCryptoNativeApi cryptoNativeApi, ICryptHelper cryptHelper, ITxCryptoTokenLogon tokenLogon, ILoggerAdapter logger)
        {
            _cryptoNativeApi = cryptoNativeApi;
            _cryptHelper = cryptHelper;
            _tokenLogon = tokenLogon;
            _logger = logger;
        }


        /// <summary>
        /// Uses the first certificate in certEncrypts whose session key can be acquired, and stops
        /// after decrypting with it.
        /// </summary>
        public void DecryptXml(byte[] bEncryptedKey, byte[] bEncryptedData, Stream destination, IEnumerable<X509Certificate2Tx> certEncrypts)
        {
            using HeapBlockRetainer hbr = new();
            (CRYPT_SIMPLEBLOB objSimpleBlob, IntPtr pSenderPublicKeyInfo) = GetKeyBlobsFromEncrypted(bEncryptedKey, hbr);
            foreach (X509Certificate2Tx certData in certEncrypts)
            {
                // A failed certificate check is outside the try below, so it ends the whole call
                // instead of moving on to the next certificate.
                certData.CheckCertificate("сертификат из списка certEncrypts", _logger);
                SafeKeyHandle hSessionKeyHandle;
                try
                {
                    hSessionKeyHandle = AcquireSessionKey(certData, pSenderPublicKeyInfo, objSimpleBlob);
                }
                catch
                {
                    // Any exception from AcquireSessionKey, such as a missing private key or a
                    // failed key import, is discarded and the next certificate is tried.
                    continue;
                }

                _logger.LogInfo("Расшифровка файла");
                _logger.LogInfo("Отпечаток сертификата: " + certData.Thumbprint);


                using (hSessionKeyHandle)
                {
                    // Decryption errors are not caught here, so a certificate that yields a
                    // session key but fails to decrypt does not fall back to later certificates.
                    DecryptStreamWithSessionKey(bEncryptedData, destination, hSessionKeyHandle);
                    return;
                }
            }
            // Reached when certEncrypts is empty or every certificate failed to yield a session
            // key; the exception is logged before it is thrown.
            throw LoggerHelper.LogException(new XmlDecryptException(ErrorCodes.NoSuitableCertificateForDecryption,
                "Не найден закрытый ключ и не инициализирован провайдер", _cryptoNativeApi.GetLastError), _logger);
        }

        /// <summary>
        /// Single-certificate variant with no fallback: errors from key acquisition or decryption
        /// reach the caller directly.
        /// </summary>
        public void DecryptXml(byte[] bEncryptedKey, byte[] bEncryptedData, Stream destination, X509Certificate2Tx certToDecrypt)
        {
            _logger.LogInfo("Расшифровка файла");
            _logger.LogInfo("Отпечаток сертификата: " + certToDecrypt.Thumbprint);
            using HeapBlockRetainer hbr = new();
            (CRYPT_SIMPLEBLOB objSimpleBlob, IntPtr pSenderPublicKeyInfo) = GetKeyBlobsFromEncrypted(bEncryptedKey, hbr);

            using SafeKeyHandle hSessionKeyHandle = AcquireSessionKey(certToDecrypt, pSenderPublicKeyInfo, objSimpleBlob);

            {
                DecryptStreamWithSessionKey(bEncryptedData, destination, hSessionKeyHandle);
            }

        }
        private void DecryptStreamWithSessionKey(byte[] bEncryptedData, Stream destination, SafeKeyHandle hSessionKeyHandle)
        {
            // Reads a key parameter and takes its first four bytes as an int bit count.
            int blockLength = BitConverter.ToInt32(_cryptHelper.CryptGetKeyParamSupport(hSessionKeyHandle, CryptGetKeyParamFlags.get_IV, 0, "размера блока"), 0);
            // Converts bits to bytes: a value of 64 becomes 8.
            blockLength >>= 3;
            // The first blockLength bytes of the data are the IV; with 8, bytes 0 to 7 are the IV
            // and the ciphertext starts at offset 8. Data shorter than blockLength makes AsSpan
            // throw ArgumentOutOfRangeException.
            byte[] iv = bEncryptedData.AsSpan(0, blockLength).ToArray();
            // The IV must be on the key before the decrypt call below consumes the ciphertext.
            _cryptHelper.CryptSetKeyParamSupport(
                hSessionKeyHandle,
                CryptGetKeyParamFlags.set_IV,
                iv,
                0,
                "вектор инициализации");
            // Wraps the ciphertext part of the same array without copying it, skipping the IV
            // bytes.
            MemoryStream encryptedDataMemory = new(bEncryptedData, blockLength, bEncryptedData.Length - blockLength);
            _cryptHelper.CryptDecryptProcessForStream(
                hSessionKeyHandle,
                encryptedDataMemory,
                destination);
        }

        /// <summary>
        /// Returns a session key handle that the caller owns and must dispose; the DecryptXml
        /// methods do so with using.
        /// </summary>
        private SafeKeyHandle AcquireSessionKey(
           X509Certificate2Tx CertData,
           IntPtr pSenderPublicKeyInfo,
           CRYPT_SIMPLEBLOB objSimpleBlob)
        {
            IntPtr hProv = IntPtr.Zero;
            CryptKeySpec keySpec = default;
            bool callerFreeProv = default;
            // Opens the provider holding the certificate's private key, with the compare-key and
            // cache flags; a failure becomes PrivateKeyNotFoundException.
            if (!_cryptoNativeApi.CryptAcquireCertificatePrivateKey(
                CertData.InnerHandle as SafeCertContextHandle,
                CryptAcquireCertificatePrivateKeyFlags.CompareKey | CryptAcquireCertificatePrivateKeyFlags.CryptAcquireCacheFlag,
                IntPtr.Zero,
                ref hProv,
                ref keySpec,
                ref callerFreeProv, _tokenLogon))
            {
                throw LoggerHelper.LogException(new PrivateKeyNotFoundException(_cryptoNativeApi.GetLastError), _logger);
            }
            // Wrapped so the finally block can dispose it on every exit path.
            SafeCryptProvHandle hSafeProv = new(hProv, false);
            try
            {
                // The recipient's key-exchange private key serves as the import key for the
                // agreement key.
                if (!_cryptoNativeApi.CryptGetUserKey(hSafeProv, CryptKeySpec.AT_KEYEXCHANGE, out SafeKeyHandle hKeyPri))
                {
                    throw LoggerHelper.LogException(
                        new IxdeTroException(
                    ErrorCodes.ErrorGetSenderKeyExchangePrivateRsaKey,
                    "Не удалось получить ключ AT_KEYEXCHANGE отправителя",
                    _cryptoNativeApi.GetLastError), _logger);
                }
                using (hKeyPri)
                {
                    SafeKeyHandle hKeyPub = new();
                    // Turns the sender's public key info from the encrypted key into a key handle
                    // in the same provider.
                    if (!_cryptoNativeApi.CryptImportPublicKeyInfo(
                        hSafeProv,
                        MsgEncodingType.X509_ASN_ENCODING | MsgEncodingType.PKCS_7_ASN_ENCODING,
                        pSenderPublicKeyInfo,
                        ref hKeyPub))
                    {
                        throw LoggerHelper.LogException(
                            new IxdeTroException(
                        ErrorCodes.ErrorImportReceiverPublicKey,
                        "Не удалось импортировать открытый ключ получателя",
                        _cryptoNativeApi.GetLastError), _logger);
                    }
                    using (hKeyPub)
                    {
                        // Re-exports the imported sender key as a PUBLICKEYBLOB so it can be
                        // imported again with the private key attached.
                        byte[] bPublicEphimeralPubKeyBlob = _cryptHelper.CryptExportKeySupport(
                                        hKeyPub,
                                        SafeKeyHandle.InvalidHandle,
                                        CryptExportKeyBlobType.PUBLICKEYBLOB,
                                        0,
                                        "открытый ключ отправителя");
                        // Importing the sender's public key blob with hKeyPri as the import key
                        // yields the agreement key that unwraps the simple blob.
                        if (!_cryptoNativeApi.CryptImportKey(
                            hSafeProv,
                            bPublicEphimeralPubKeyBlob,
                            bPublicEphimeralPubKeyBlob.Length,
                            hKeyPri,
                            0,
                            out SafeKeyHandle hEphimeralPubKey))
                        {
                            throw LoggerHelper.LogException(new IxdeTroException(ErrorCodes.ErrorGetSenderKeyExchangePrivateRsaKey,
                                "Не удалось получить ключ обмена (ключ согласования)",
                                _cryptoNativeApi.GetLastError), _logger);
                        }
                        using (hEphimeralPubKey)
                        {
                            // Sets a parameter from KeyExportAlgId on the agreement key; this must
                            // happen before the simple blob import below uses this key.
                            _cryptHelper.CryptSetKeyParamSupport(
                                hEphimeralPubKey,
                                CryptGetKeyParamFlags.get_mode_bits | CryptGetKeyParamFlags.set_mode_bits,
                                BitConverter.GetBytes(KeyExportAlgId),
                                0,
                                "режим блочного шифрования");

                            using SafeLocalAllocHandle pSimpleBlob = new(Marshal.SizeOf(objSimpleBlob));
                            // CryptImportKey takes a byte array, so the struct is marshalled into
                            // unmanaged memory of its exact size and copied back out as raw bytes.
                            Marshal.StructureToPtr(objSimpleBlob, pSimpleBlob.DangerousGetHandle(), false);
                            byte[] bSimpleBlob = new byte[Marshal.SizeOf(objSimpleBlob)];
                            Marshal.Copy(pSimpleBlob.DangerousGetHandle(), bSimpleBlob, 0, bSimpleBlob.Length);
                            // Unwraps the session key from the simple blob using the agreement
                            // key.
                            if (!_cryptoNativeApi.CryptImportKey(hSafeProv, bSimpleBlob, bSimpleBlob.Length,
                                hEphimeralPubKey, 0, out SafeKeyHandle hSessionKeyHandle))
                            {
                                throw LoggerHelper.LogException(new IxdeTroException(
                              ErrorCodes.UnableToGetDecryptSessionKey,
                              "Не удалось получить сессионный ключ",
                              _cryptoNativeApi.GetLastError), _logger);
                            }
                            using (hSessionKeyHandle)
                            {


                                // CBC mode and padding are fixed here, and
                                // DecryptStreamWithSessionKey adds the IV later.
                                _cryptHelper.CryptSetKeyParamSupport(
                                                hSessionKeyHandle,
                                                CryptGetKeyParamFlags.set_cipher_mode,
                                                BitConverter.GetBytes((int)GostCipherMode.CRYPT_MODE_CBC),
                                                0,
                                                "режима шифрования");
                                _cryptHelper.CryptSetKeyParamSupport(
                                                hSessionKeyHandle,
                                                CryptGetKeyParamFlags.set_padding,
                                                BitConverter.GetBytes(4),
                                                0,
                                                "установки паддинга шифрования");
                                // Moves the raw handle into a new wrapper that the caller will
                                // own.
                                SafeKeyHandle hEncKey = new SafeKeyHandle(hSessionKeyHandle.DangerousGetHandle());
                                // Marks the original wrapper invalid so the enclosing using does
                                // not release the key being returned.
                                hSessionKeyHandle.SetHandleAsInvalid();
                                return hEncKey;
                            }
                        }
                    }
                }
            }
            finally
            {
                // Runs on both success and failure; the returned session key handle is separate
                // from this wrapper and is not released by this call.
                hSafeProv?.Dispose();
            }
        }

    }
}
