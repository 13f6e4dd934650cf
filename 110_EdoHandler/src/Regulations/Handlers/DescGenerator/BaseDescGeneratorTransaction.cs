/*
 * Builds a description file for a transaction and wraps it in a document. A subclass names the
 * transaction and document type it serves and supplies the XML stream. GetDefaultDocAsync then
 * puts that XML into a new document with compression and encryption turned off. The content goes
 * from GenerateXmlDoc through GeneratePackageContent, which copies it into a temp stream, and ends
 * up in the document's Content. Helpers let subclasses cast their extra input to the model they
 * expect and serialize it as windows-1251 XML with no namespace declarations.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Config.Interfaces;
using EdoHandler.Regulations.Constants;
using EdoHandler.Regulations.Interfaces.Handlers.DescGenerator;
using EdoHandler.Regulations.Models.DescGenerator;
using Helper.Static;
using Microsoft.Extensions.Logging;
using ZalneTro;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Archive.Factory;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Temp;
using ZalneTro.Abstractions.Xml;


namespace EdoHandler.Regulations.Handlers.DescGenerator
{
    public abstract class BaseDescGeneratorTransaction : IDescGeneratorTransaction, IDescFileInfoGenerator
    {
        /// <summary>
        /// These dependencies are protected so that subclasses can use them in their own
        /// GenerateDescFileInfo and GenerateXmlDoc.
        /// </summary>
        protected readonly IArchiveFactory _archiveFactory;
        protected readonly IDocumentFactory _documentFactory;
        protected readonly ILogger<BaseDescGeneratorTransaction> _logger;
        protected readonly ITempManager _tempManager;
        protected readonly IWebAppConfig _webAppConfig;
        protected readonly IXmlWithCacheSerializer _withCacheSerializer;

        public BaseDescGeneratorTransaction(ITempManager tempManager, IXmlWithCacheSerializer withCacheSerializer,
            ILogger<BaseDescGeneratorTransaction> logger, IDocumentFactory documentFactory,
            IWebAppConfig webAppConfig, IArchiveFactory archiveFactory)
        {
            _tempManager = tempManager;
            _withCacheSerializer = withCacheSerializer;
            _logger = logger;
            _documentFactory = documentFactory;
            _webAppConfig = webAppConfig;
            _archiveFactory = archiveFactory;
        }

        public abstract TransactionType SupportTransactionType { get; }
        public abstract DocumentType SupportDocumentType { get; }

        public abstract Task<IDocumentWithContent> GenerateDescFileInfo(CommonDescFileInfo descFileInfo);

        protected async Task<IDocumentWithContent> GetDefaultDocAsync(
            CommonDescFileInfo commonInfo)
        {
            _logger.LogInformation($"Создаем файл описания для транзакции [{SupportTransactionType.Name}]");
            var doc = _documentFactory.CreateWithContent(SupportDocumentType);
            // Both flags are set to false here, so the description document is always stored as
            // plain XML, whatever the factory set before.
            doc.IsDocCompress = false;
            doc.IsDocEncrypted = false;
            doc.Content = await GeneratePackageContent(commonInfo);
            return doc;
        }

        protected async Task<Stream> GeneratePackageContent(CommonDescFileInfo commonInfo)
        {
            var resStream = _tempManager.CreateStream();
            // await using disposes the subclass stream once its bytes are in the temp stream, so
            // GenerateXmlDoc must hand over a stream it no longer needs.
            await using var streamContent = GenerateXmlDoc(commonInfo);
            await streamContent.CopyToAsync(resStream);
            return resStream;
        }

        protected abstract Stream GenerateXmlDoc(CommonDescFileInfo commonInfo);

        protected T GetSupportDescription<T>(object supportInfo)
        {
            // A null supportInfo also fails the is-check, so it too raises NotSupportedException
            // naming the expected type.
            return supportInfo is T result
                ? result
                : throw new NotSupportedException(
                    $"Для создания описания для транзакции с типом [{SupportTransactionType.Name}] ожидался тип доп объекта [{typeof(T).Name}]");
        }

        protected Stream SerializeXml<T>(T descFile)
        {
            var nameSpaces = new XmlSerializerNamespaces();
            // Mapping the empty prefix to the empty namespace stops XmlSerializer from writing the
            // default xsi and xsd declarations on the root element.
            nameSpaces.Add("", "");
            return _withCacheSerializer.SerializeXml(descFile, Encoding.GetEncoding("windows-1251"), nameSpaces);
        }
    }
}
