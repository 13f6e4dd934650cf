/*
 * Decrypts an XML-encryption document whose root element is EncryptedData, with no SOAP wrapping.
 * The base64 encrypted key and cipher data are decoded, and the certificate embedded in the key's
 * KeyInfo is turned into a handle. The store certificate with the same thumbprint is then handed
 * to the decrypt helper, which writes the plaintext to decrData. Stream checks are made before the
 * try block. Any later failure, including the certificate errors raised inside the try, is wrapped
 * as NATIVE_DECRYPT_FAIL.
 */
using System;
using System.IO;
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
using IxdeTro.Model.Internal.EncryptXmlElements;
using System.Xml.Serialization;

namespace IxdeTro.CryptoProviders.CryptOperations
{
    internal class IxdeTroDecryptXml: IIxdeTroDecryptXml
    {
        #region Private fields

        private readonly IStoreHelper _storeHelper;
        private readonly IDecryptHelper _decryptHelper;
        private readonly ICryptHelper _cryptHelper;
        private readonly IX509CertificateFactory _certFactory;
        private readonly ILoggerAdapter _logger;

        #endregion // Private fields

        #region Constructors

        public IxdeTroDecryptXml(IStoreHelper storeHelper,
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
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(EncryptedData));

                // A missing element along any of the paths below leaves a null for
                // Convert.FromBase64String, which throws ArgumentNullException. The catch then
                // wraps that exception.
                var encr = (EncryptedData)xmlSerializer.Deserialize(encrData);

                byte[] key = Convert.FromBase64String(encr?.KeyInfo?.EncryptedKey?.CipherData?.CipherValue!);
                byte[] data = Convert.FromBase64String(encr?.CipherData?.CipherValue!);
                string certFromEncr = encr?.KeyInfo?.EncryptedKey?.KeyInfo?.X509Data?.X509Certificate!;

                var certHandle = _cryptHelper.CreateCertFromByteArray(
                                                    Convert.FromBase64String(
                                                        certFromEncr));
                
                // An invalid handle means the embedded bytes could not be parsed as a certificate.
                if (certHandle.IsInvalid)
                    throw LoggerHelper.LogException(
                        new IxdeTroException(ErrorCodes.CANNOT_CREATE_CERT_FROM_DATA, "Не удалось создать сертификат из данных"), _logger);

                using var fromEncrifaSerial = _certFactory.Create(certHandle);

                // Only the thumbprint of the embedded certificate is used, to locate the store
                // copy that has a private key container.
                var encrParamsFake = new CertFindParam (CertParams.THUMBPRINT, fromEncrifaSerial.Thumbprint);

                // A null result means no certificate with that thumbprint is in the store.
                // Decryption stops with CERT_HAVE_NOT_CONTAINER, which is then wrapped by the
                // catch.
                using var receiver = _storeHelper.GetX509Certificate2ByParam(encrParamsFake, new AdditionalCertParams());
                if (receiver == null)
                    throw LoggerHelper.LogException(
                        new IxdeTroException(ErrorCodes.CERT_HAVE_NOT_CONTAINER, "Не найден в хранилище сертификат для расшифровки"), _logger);    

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
        
        #endregion // Public methods
    }
}
