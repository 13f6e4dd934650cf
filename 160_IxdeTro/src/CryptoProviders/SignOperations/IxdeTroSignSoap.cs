/*
 * Signs parts of a SOAP envelope for several signers in one call. After checking the streams, the
 * signer list and every certificate, Sign loads the envelope. For each signer it signs the element
 * whose Id attribute equals signer.Id through IXmlSignHelper.SignXml and collects the returned
 * Security block. Only after all signers are done are the blocks appended to S:Header, which is
 * created if absent. The result is then saved to signedData.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using IxdeTro.Extensions;
using IxdeTro.Helper;
using IxdeTro.Helper.StreamHelper;
using IxdeTro.Interface;
using IxdeTro.Interface.Data;
using IxdeTro.Interface.Exceptions;
using IxdeTro.InternalInterfaces;
using IxdeTro.InternalInterfaces.Enums;

namespace IxdeTro.CryptoProviders.SignOperations
{
    /// <summary>
    /// Подписывает SOAP-сообщение: для каждого подписанта подписывается элемент с его Id, и блок Security с
    /// его ролью добавляется в заголовок конверта.
    /// </summary>
    internal class IxdeTroSignSoap : IIxdeTroSignSoap
    {
        private const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";

        private readonly IXmlSignHelper _xmlSignHelper;
        private readonly ILoggerAdapter _logger;

        public IxdeTroSignSoap(IXmlSignHelper xmlSignHelper, ILoggerAdapter logger)
        {
            _xmlSignHelper = xmlSignHelper;
            _logger = logger;
        }

        public void Sign(Stream contentToSign, Stream signedData, IEnumerable<XmlSigner> signers)
        {
            _logger.LogInfo("Подпись soap данных");

            // contentToSign must be seekable and signedData writable. A null or empty signer
            // sequence is rejected before any certificate is examined.
            if (!StreamChecker.CheckStreamForWorkWithLength(contentToSign))
                throw new TxArgumentException(nameof(contentToSign)).LogException(_logger);

            if (!StreamChecker.CheckStreamForWork(signedData))
                throw new TxArgumentException(nameof(signedData)).LogException(_logger);

            var signerList = signers?.ToList();
            if (signerList == null || signerList.Count == 0)
                throw new TxArgumentException(nameof(signers)).LogException(_logger);

            // All certificates are checked before parsing, so one bad certificate stops the call
            // with nothing written to signedData.
            foreach (var signer in signerList)
                signer.Certificate.CheckCertificate($"сертификат подписанта {signer.Id}", _logger);

            try
            {
                // A null XmlResolver means no external resources are fetched while loading.
                // PreserveWhitespace keeps the whitespace that the signatures cover.
                var doc = new XmlDocument { PreserveWhitespace = true, XmlResolver = null };
                doc.Load(contentToSign);
                var nsManager = new XmlNamespaceManager(doc.NameTable);
                nsManager.AddNamespace("S", SoapNamespace);
                var envelope = doc.SelectSingleNode("/S:Envelope", nsManager) as XmlElement
                               ?? throw new TxArgumentException("Документ не является SOAP-конвертом");

                // Every element is hashed before any Security block is added, as verification sees it.
                var securityBlocks = new List<XmlNode>();
                foreach (var signer in signerList)
                {
                    _logger.LogInfo($"Отпечаток сертификата: {signer.Certificate.Thumbprint}");
                    // Matches an attribute whose local name is Id in any namespace. If several
                    // elements carry the same Id, only the first in document order is signed.
                    var signedNode = doc.SelectSingleNode($"//*[@*[local-name() = 'Id'] = '{signer.Id}']")
                                     ?? throw new TxArgumentException($"Не найден элемент с Id {signer.Id}");

                    // The element is copied into a separate document, so signing leaves doc itself
                    // unchanged until the blocks are imported below.
                    var signedNodeDoc = new XmlDocument { PreserveWhitespace = true };
                    signedNodeDoc.LoadXml(signedNode.OuterXml);

                    securityBlocks.Add(_xmlSignHelper.SignXml(signedNodeDoc,
                        signer.Certificate.InnerHandle.DangerousGetHandle(), XmlDocType.Soap, false, signer.Id,
                        signer.Actor));
                }

                var header = envelope.SelectSingleNode("S:Header", nsManager);
                if (header == null)
                {
                    header = doc.CreateElement("S", "Header", SoapNamespace);
                    // A newly created header is inserted as the envelope's first child node, ahead
                    // of the body.
                    envelope.InsertBefore(header, envelope.FirstChild);
                }

                foreach (var securityBlock in securityBlocks)
                    header.AppendChild(doc.ImportNode(securityBlock, true));

                doc.Save(signedData);
            }
            catch (Exception e)
            {
                // TxArgumentExceptions thrown inside the try, such as for a non-envelope document
                // or a missing Id, are wrapped here as well, as IxdeTroException with
                // SIGNED_HASH_NATIVE_ERROR.
                throw new IxdeTroException(e, ErrorCodes.SIGNED_HASH_NATIVE_ERROR,
                    $"Ошибка при подписи soap данных [{e}]").LogException(_logger);
            }
        }
    }
}
