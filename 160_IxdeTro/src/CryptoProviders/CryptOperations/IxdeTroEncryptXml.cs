/*
 * Encrypts plain XML from one stream into another with a single certificate, using XmlDocType.Xml.
 * The streams and the certificate are checked before the try, so argument errors reach the caller
 * directly. Only helper failures are wrapped in a logged IxdeTroException.
 */
namespace IxdeTro.CryptoProviders.CryptOperations
{
    using System;
    using System.IO;
    using Interface.Crypt.EncryptOperations;
    using Interface.Data.InternalAbstract;
    using Interface.Exceptions;
    using Extensions;
    using InternalInterfaces;
    using Helper;
    using InternalInterfaces.Enums;
    using Helper.StreamHelper;

    internal class IxdeTroEncryptXml : IIxdeTroEncryptXml
    {
        private readonly IEncryptHelper _encryptHelper;
        private readonly ILoggerAdapter _logger;

        public IxdeTroEncryptXml(IEncryptHelper encryptHelper, ILoggerAdapter logger)
        {
            _encryptHelper = encryptHelper;
            _logger = logger;
        }

        public void Encrypt(Stream sourceData, Stream encrData, X509Certificate2Tx cert)
        {
            _logger.LogInfo("Шифрование данных");
            // Uses null-conditional access because logging happens before cert is validated.
            _logger.LogInfo("Отпечаток сертификата: " + cert?.Thumbprint);
            #region Проверка входных данных
            if (!StreamChecker.CheckStreamForWorkWithLength(sourceData))
                throw new TxArgumentException(nameof(sourceData)).LogException(_logger);

            if (!StreamChecker.CheckStreamForWork(encrData))
                throw new TxArgumentException(nameof(encrData)).LogException(_logger);

            cert.CheckCertificate(nameof(cert), _logger);
            #endregion

            try
            {
                // The one certificate fills both the recipient and the sender slot of the shared
                // helper call, so the helper sees the same certificate in both roles.
                _encryptHelper.EncryptWithType(sourceData, encrData, cert, cert, XmlDocType.Xml);
            }
            #region Обработка исключений
            catch (Exception ex)
            {
                throw new IxdeTroException(ex, ErrorCodes.IxdeTroCryptException, $"Ошибка при шифровании xml данных [{ex}]").LogException(_logger);
            }
            #endregion
        }
    }
}
