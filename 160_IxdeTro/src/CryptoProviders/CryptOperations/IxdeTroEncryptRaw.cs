/*
 * Validates a raw encryption request and passes it to IEncryptHelper.EncryptData, returning the
 * helper's RawEncryptorParams unchanged. The stream and certificate checks run before the try, so
 * only failures from the helper are wrapped in a logged IxdeTroException.
 */
namespace IxdeTro.CryptoProviders.CryptOperations
{
    using System;
    using System.IO;
    using System.Security.Cryptography.X509Certificates;
    using Interface.Crypt.EncryptOperations;
    using Interface.Data;
    using Interface.Data.InternalAbstract;
    using Interface.Exceptions;
    using InternalInterfaces;
    using Helper;
    using Helper.StreamHelper;
    using Extensions;

    internal class IxdeTroEncryptRaw : IIxdeTroEncryptRaw
    {
        private readonly IEncryptHelper _encryptHelper;
        private readonly ILoggerAdapter _logger;

        public IxdeTroEncryptRaw(IEncryptHelper encryptHelper, ILoggerAdapter logger)
        {
            _encryptHelper = encryptHelper;
            _logger = logger;
        }

        /// <summary>
        /// sourceOf must pass the length-aware stream check and destination the basic one before
        /// either certificate is checked.
        /// </summary>
        public RawEncryptorParams EncryptData(Stream sourceOf, Stream destination, X509Certificate2Tx sender, X509Certificate2Tx receiver)
        {
            _logger.LogInfo("Шифрование данных");
            // Built before validation with null-conditional access, so a null certificate logs as
            // an empty thumbprint instead of throwing here.
            _logger.LogInfo("Отпечатки сертификатов: " + sender?.Thumbprint + ", " + receiver?.Thumbprint);
            #region Проверка входных данных
            if (!StreamChecker.CheckStreamForWorkWithLength(sourceOf))
                throw new TxArgumentException(nameof(sourceOf)).LogException(_logger);

            if (!StreamChecker.CheckStreamForWork(destination))
                throw new TxArgumentException(nameof(destination)).LogException(_logger);

            sender.CheckCertificate(nameof(sender), _logger);
            receiver.CheckCertificate(nameof(receiver), _logger);
            #endregion

            try
            {
                // The helper's parameter order is sender, then recipient, which matches this
                // method's order.
                return _encryptHelper.EncryptData(sourceOf, destination, sender, receiver);
            }
            #region Обработка исключений
            catch (Exception ex)
            {
                throw new IxdeTroException(ex, ErrorCodes.IxdeTroCryptException, $"Ошибка при шифровании данных [{ex}]").LogException(_logger);
            }
            #endregion
        }
    }
}
