/*
 * Builds the letter-description attachment. The mail file's text becomes the Subject of an
 * UnformalDocDescription, which is serialized to XML in windows-1251 and set as the new document's
 * content. The generator registers under the LetterDescription document type, so
 * DocumentGeneratorFactory returns it for that type instead of the default generator.
 */
using System.Xml.Serialization;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentGenerators;
using EdoHandler.MessageHandler.Interface.Models.Unformal;
using EdoHandler.MessageHandler.Models.Unformal;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Temp;
using ZalneTro.Abstractions.Xml;

namespace EdoHandler.MessageHandler.Preparer.DocumentGenerators
{
    /// <summary>
    /// Класс генератора содержимого для описательного письма
    /// </summary>
    internal class LetterDescriptionDocumentGenerator : IDocumentGeneratorDep
    {
        /// <summary>
        /// Диспозер
        /// </summary>
        private readonly IDisposeManager _diposeManager;

        /// <summary>
        /// Фабрика документа
        /// </summary>
        private readonly IDocumentFactory _documentFactory;

        /// <summary>
        /// Сериализатор
        /// </summary>
        private readonly IXmlWithCacheSerializer _withCacheSerializer;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="diposeManager">Диспозер</param>
        /// <param name="documentFactory">Фабрика документа</param>
        /// <param name="withCacheSerializer">Сериализатор</param>
        public LetterDescriptionDocumentGenerator(IDisposeManager diposeManager, IDocumentFactory documentFactory, IXmlWithCacheSerializer withCacheSerializer)
        {
            _diposeManager = diposeManager;
            _documentFactory = documentFactory;
            _withCacheSerializer = withCacheSerializer;
        }

        /// <summary>
        /// Документооборот, на который подписан данный генератор
        /// </summary>
        public DocumentType SupportedDocFlowType => ZalneTro.Departments.CYROVEL.DocFlow.LetterRespondent.DocumentType.LetterDescription;

        /// <summary>
        /// Создает документ
        /// </summary>
        /// <param name="mailFile">Файл</param>
        /// <returns>Вложение</returns>
        public IDocumentWithContent CreateDocument(IMailFile mailFile)
        {
            // The created document's type comes from mailFile.DocumentType, not from
            // SupportedDocFlowType.
            var document = _documentFactory.CreateWithContent(mailFile.DocumentType);
            XmlSerializerNamespaces namespaces = new XmlSerializerNamespaces();
            // Mapping an empty prefix to an empty namespace stops XmlSerializer from adding the
            // xsi and xsd namespace declarations to the root element.
            namespaces.Add("", "");

            document.Content = _withCacheSerializer.SerializeXml(new UnformalDocDescription()
            {
                Subject = mailFile.FileContent
            }, System.Text.Encoding.GetEncoding("windows-1251"), namespaces);

            // Marks the content as XML; CommonDocumentGenerator uses plain1251 for its raw text
            // bytes.
            document.ContentType = "xml";
            return document;
        }
    }
}
