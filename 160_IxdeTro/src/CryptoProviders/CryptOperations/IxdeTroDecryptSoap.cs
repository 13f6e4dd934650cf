/*
 * Decrypts XML-encryption data wrapped in a SOAP Envelope. The encrypted key and the cipher data
 * are read from Envelope/Body/EncryptedData and base64-decoded, then handed to the decrypt helper.
 * The two-argument overload finds the receiver through the certificate embedded in the message, by
 * matching its thumbprint in the store. The three-argument overload leaves the choice to the
 * decrypt helper, passing it the certificates the caller supplied. In both overloads the stream
 * checks run before the try block, so argument errors are thrown as TxArgumentException without
 * being wrapped.
 */
using System;
using System.Collections.Generic;
using IxdeTro.Helper;
using IxdeTro.Helper.Static;
using IxdeTro.Interface;
using IxdeTro.Interface.Crypt.DecryptOperations;
using IxdeTro.Interface.Data;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Interface.Enums;
using IxdeTro.Interface.Exceptions;
using IxdeTro.InternalInterfaces;
using IxdeTro.Model;
using NativeLibs.Interfaces.Handles;
// ReSharper disable UnusedMember.Local
using IxdeTro.Helper.StreamHelper;
using IxdeTro.Model.Internal.EncryptSoapElements;
using IxdeTro.Model.Internal.EncryptXmlElements;
using System.Xml.Serialization;
using System.IO;
using System.Security.Cryptography.X509Certificates;

namespace IxdeTro.CryptoProviders.CryptOperations
{
    internal class IxdeTroDecryptSoap : IIxdeTroDecryptSoap
    {
        #region Private fields

        private readonly IStoreHelper _storeHelper;
        private readonly IDecryptHelper _decryptHelper;
        private readonly ICryptHelper _cryptHelper;
        private readonly IX509CertificateFactory _certFactory;
        private readonly ILoggerAdapter _logger;

        #endregion // Private fields

        #region Constructors

        public IxdeTroDecryptSoap(IStoreHelper storeHelper,
                                        IDecryptHelper decryptHelper,
                                        ICryptHelper cryptHelper,
                                        IX509CertificateFactory certFactory,
                                        ILoggerAdapter logger)
        {
            _storeHelper = storeHelper;
            _decryptHelper = decryptHelper;
            _cryptHelper = cryptHelper;
            _certFactory = certFactory;
            _logger = logger;
        }

        #endregion // Constructors

        #region Public methods

        public void Decrypt(Stream encrData,
            Stream decrData)
        {
            if (!StreamChecker.CheckStreamForWorkWithLength(encrData))
                throw LoggerHelper.LogException(new TxArgumentException(nameof(encrData)), _logger);

            if (!StreamChecker.CheckStreamForWork(decrData))
                throw LoggerHelper.LogException(new TxArgumentException(nameof(decrData)), _logger);

            try
            {
                // Deserialization reads encrData from its current position.
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(Envelope));

                var encr = (Envelope)xmlSerializer.Deserialize(encrData);

                // If any element along the path is missing, the null reaches
                // Convert.FromBase64String, which throws ArgumentNullException. The catch below
                // wraps it as NATIVE_DECRYPT_FAIL.
                byte[] key = Convert.FromBase64String(encr?.Body?.EncryptedData?.KeyInfo?.EncryptedKey?.CipherData?.CipherValue!);
                byte[] data = Convert.FromBase64String(encr?.Body?.EncryptedData?.CipherData?.CipherValue!);
                // This holds the base64 certificate of the intended recipient, embedded inside the
                // encrypted key's KeyInfo.
                string certFromEncr = encr?.Body?.EncryptedData?.KeyInfo?.EncryptedKey?.KeyInfo?.X509Data?.X509Certificate!;

                var certHandle = _cryptHelper.CreateCertFromByteArray(
                    Convert.FromBase64String(
                        certFromEncr));
                // This exception, and the one for a missing store certificate, are caught below
                // and wrapped again. Callers therefore see NATIVE_DECRYPT_FAIL, with the specific
                // code on the inner exception.
                if (certHandle.IsInvalid)
                    throw LoggerHelper.LogException(
                        new IxdeTroException(ErrorCodes.CANNOT_CREATE_CERT_FROM_DATA, "Не удалось создать сертификат из данных"), _logger);

                using var fromEncrifaSerial = _certFactory.Create(certHandle);

                // The embedded certificate is used only to obtain a thumbprint. Its store
                // counterpart is searched for because that copy is linked to a private key
                // container.
                var encrParamsFake = new CertFindParam(CertParams.THUMBPRINT, fromEncrifaSerial.Thumbprint);

                // Both certificate objects are disposed when the try block exits, including after
                // DecryptXml has finished.
                using var receiver = _storeHelper.GetX509Certificate2ByParam(encrParamsFake, new AdditionalCertParams());
                if (receiver == null)
                    throw LoggerHelper.LogException(
                        new IxdeTroException(ErrorCodes.CERT_HAVE_NOT_CONTAINER, "Не найден в хранилище сертификат для расшифровки"), _logger);

                // The helper decrypts key and data with the store certificate and writes the
                // plaintext to decrData.
                _decryptHelper.DecryptXml(key, data, decrData, receiver);
            }
            catch (Exception e)
            {
                throw LoggerHelper.LogException(
                         new IxdeTroException(
                             e,
                             ErrorCodes.NATIVE_DECRYPT_FAIL,
                             $"Ошибка при расшифровке xml данных [{e}]"),
                         _logger);
            }
        }

        /// <summary>
        /// The message's embedded certificate and the store are not consulted here. Which of the
        /// supplied certificates is used is decided by DecryptXml.
        /// </summary>
        public void Decrypt(Stream encrData,
            Stream decrData,
            IEnumerable<X509Certificate2Tx> certificatesToDecrypt)
        {
            if (!StreamChecker.CheckStreamForWorkWithLength(encrData))
                throw LoggerHelper.LogException(new TxArgumentException(nameof(encrData)), _logger);

            if (!StreamChecker.CheckStreamForWork(decrData))
                throw LoggerHelper.LogException(new TxArgumentException(nameof(decrData)), _logger);

            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(Envelope));

                var encr = (Envelope)xmlSerializer.Deserialize(encrData);

                byte[] key = Convert.FromBase64String(encr?.Body?.EncryptedData?.KeyInfo?.EncryptedKey?.CipherData?.CipherValue!);
                byte[] data = Convert.FromBase64String(encr?.Body?.EncryptedData?.CipherData?.CipherValue!);

                _decryptHelper.DecryptXml(key, data, decrData, certificatesToDecrypt);
            }
            catch (XmlDecryptException e)
            {
                throw LoggerHelper.LogException(
                    new XmlDecryptException(
                        ErrorCodes.NATIVE_DECRYPT_FAIL,
                        $"Ошибка при расшифровке xml данных [{e}]",
                        e),
                    _logger);
            }
            catch (Exception e)
            {
                throw LoggerHelper.LogException(
                    new IxdeTroException(
                        e,
                        ErrorCodes.NATIVE_DECRYPT_FAIL,
                        $"Ошибка при расшифровке xml данных [{e}]"),
                    _logger);
            }
        }

        #endregion // Public methods
    }
}
