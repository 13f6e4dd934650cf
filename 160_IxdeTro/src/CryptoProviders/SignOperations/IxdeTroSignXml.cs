/*
 * Produces an enveloped XML signature. Sign loads the whole document and asks
 * IXmlSignHelper.SignXml for a signature over it with the certificate's handle. It appends the
 * returned element to the root and saves the result to signedData.
 */
using System;
using System.IO;
using System.Xml;
using IxdeTro.Extensions;
using IxdeTro.Helper;
using IxdeTro.Helper.StreamHelper;
using IxdeTro.Interface;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Interface.Exceptions;
using IxdeTro.InternalInterfaces;
using IxdeTro.InternalInterfaces.Enums;

namespace IxdeTro.CryptoProviders.SignOperations
{
    /// <summary>
    /// Подписывает XML-документ: элемент Signature с сертификатом подписанта добавляется последним
    /// дочерним элементом корня.
    /// </summary>
    internal class IxdeTroSignXml : IIxdeTroSignXml
    {
        private readonly IXmlSignHelper _xmlSignHelper;
        private readonly ILoggerAdapter _logger;

        public IxdeTroSignXml(IXmlSignHelper xmlSignHelper, ILoggerAdapter logger)
        {
            _xmlSignHelper = xmlSignHelper;
            _logger = logger;
        }

        public void Sign(Stream contentToSign, Stream signedData, X509Certificate2Tx certificate)
        {
            _logger.LogInfo("Подпись xml данных");
            // This is logged before validation, so a null certificate is logged with an empty
            // thumbprint and then rejected by CheckCertificate.
            _logger.LogInfo($"Отпечаток сертификата: {certificate?.Thumbprint}");

            if (!StreamChecker.CheckStreamForWorkWithLength(contentToSign))
                throw new TxArgumentException(nameof(contentToSign)).LogException(_logger);

            if (!StreamChecker.CheckStreamForWork(signedData))
                throw new TxArgumentException(nameof(signedData)).LogException(_logger);

            certificate.CheckCertificate(nameof(certificate), _logger);

            try
            {
                var doc = new XmlDocument { PreserveWhitespace = true, XmlResolver = null };
                doc.Load(contentToSign);
                var root = doc.DocumentElement ?? throw new TxArgumentException("DocumentElement");

                // The signature is computed over the document before being added to it. The
                // returned node is imported because it must belong to doc to be appended.
                var signature = _xmlSignHelper.SignXml(doc, certificate.InnerHandle.DangerousGetHandle(),
                    XmlDocType.PlainWithoutSt, false);
                root.AppendChild(doc.ImportNode(signature, true));

                doc.Save(signedData);
            }
            catch (Exception e)
            {
                // Any failure inside the try, including a document without a root element, is
                // rethrown as IxdeTroException with SIGNED_HASH_NATIVE_ERROR.
                throw new IxdeTroException(e, ErrorCodes.SIGNED_HASH_NATIVE_ERROR,
                    $"Ошибка при подписи xml данных [{e}]").LogException(_logger);
            }
        }
    }
}
