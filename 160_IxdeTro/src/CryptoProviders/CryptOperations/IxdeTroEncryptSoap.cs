/*
 * Encrypts XML for a recipient on behalf of a sender, in two variants that differ only in the
 * XmlDocType passed on. Both public methods funnel into EncryptWithType, which logs, checks the
 * streams and both certificates, and then calls IEncryptHelper.EncryptWithType. The checks throw
 * before the try, and helper failures come back as a logged IxdeTroException.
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

    internal class IxdeTroEncryptSoap : IIxdeTroEncryptSoap
    {
        private readonly IEncryptHelper _encryptHelper;
        private readonly ILoggerAdapter _logger;

        public IxdeTroEncryptSoap(IEncryptHelper encryptHelper, ILoggerAdapter logger)
        {
            _encryptHelper = encryptHelper;
            _logger = logger;
        }

        private void EncryptWithType(Stream sourceData, Stream encrData, X509Certificate2Tx recipient, X509Certificate2Tx sender, XmlDocType xmlDocType)
        {
            _logger.LogInfo("Шифрование данных");
            _logger.LogInfo("Отпечатки сертификатов: " + sender?.Thumbprint + ", " + recipient?.Thumbprint);
            #region Проверка входных данных
            if (!StreamChecker.CheckStreamForWorkWithLength(sourceData))
                throw new TxArgumentException(nameof(sourceData)).LogException(_logger);

            if (!StreamChecker.CheckStreamForWork(encrData))
                throw new TxArgumentException(nameof(encrData)).LogException(_logger);

            // The recipient is checked before the sender, the reverse of the logging order above.
            recipient.CheckCertificate(nameof(recipient), _logger);
            sender.CheckCertificate(nameof(sender), _logger);
            #endregion

            try
            {
                // recipient and sender are passed in that order, which is the helper's parameter
                // order for this call.
                _encryptHelper.EncryptWithType(sourceData, encrData, recipient, sender, xmlDocType);
            }
            #region Обработка исключений
            catch (Exception ex)
            {
                throw new IxdeTroException(ex, ErrorCodes.IxdeTroCryptException, $"Ошибка при шифровании xml soap данных [{ex}]").LogException(_logger);
            }
            #endregion
        }

        public void Encrypt(Stream sourceData, Stream encrData, X509Certificate2Tx recipient, X509Certificate2Tx sender)
        {
            // Same checks and error handling as EncryptEln20; only the document type differs.
            EncryptWithType(sourceData, encrData, recipient, sender, XmlDocType.Soap);
        }

        public void EncryptEln20(Stream sourceData, Stream encrData, X509Certificate2Tx recipient, X509Certificate2Tx sender)
        {
            // Selects the Soap20 document type; everything else matches Encrypt.
            EncryptWithType(sourceData, encrData, recipient, sender, XmlDocType.Soap20);
        }
    }
}
