/*
 * Reads a package description XML into a package and a document list supplied by the caller. The
 * reader is deserialized into TXmlPackage and the package fields are filled first. Documents are
 * built only after that, because each document type is resolved within the package's doc flow
 * type. Type names and codes are resolved through RegulationsEnum lookups that fall back from one
 * form to another and throw ContainerException when none matches. Document and signature creation
 * is passed in as delegates, so the same steps serve both plain and content-carrying documents.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Exceptions;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Xml;
using ZalneTro.PackageDescription.Xml.Base;

namespace ZalneTro.PackageProcessors.Base
{
    internal abstract partial class PackageProcessor<TXmlPackage, TXmlDocument>: IPackageProcessor where TXmlPackage: Package<TXmlDocument>, new() where TXmlDocument: Document, new()
    {
        private readonly ILogger<PackageProcessor<TXmlPackage, TXmlDocument>> _logger;
        private readonly IXmlWithCacheSerializer _xmlWithCacheSerializer;
        private readonly IDocumentFactory _documentFactory;
        private readonly IDigitalSignatureFactory _digitalSignatureFactory;

        protected internal PackageProcessor(ILogger<PackageProcessor<TXmlPackage, TXmlDocument>> logger, IXmlWithCacheSerializer xmlWithCacheSerializer, IDocumentFactory documentFactory, IDigitalSignatureFactory digitalSignatureFactory)
        {
            _logger = logger;
            _xmlWithCacheSerializer = xmlWithCacheSerializer;
            _documentFactory = documentFactory;
            _digitalSignatureFactory = digitalSignatureFactory;
        }

        /// <summary>
        /// The department each subclass serves; the doc flow type lookup is scoped to it.
        /// </summary>
        public abstract DepartmentType Department { get; }
        /// <summary>
        /// Entry name of the description inside the archive; subclasses may override it.
        /// </summary>
        protected virtual string PackageDescEntryName => "packageDescription.xml";

        public void Load(XmlReader packageDescReader, IPackage package, IList<IDocument> documents)
        {
            // The delegates wrap the factories so LoadBase can stay generic over the document and
            // signature types.
            Func<DocumentType, IDocument> createDocFunc = docType => _documentFactory.Create(docType);
            Func<IDigitalSignature> createSignFunc = () => _digitalSignatureFactory.Create();
            LoadBase(packageDescReader, package, documents, createDocFunc, createSignFunc);
        }

        protected void LoadBase<TDoc, TSign>(XmlReader packageDescReader, IPackage package, IList<TDoc> documents, Func<DocumentType, TDoc> createDocFunc,
            Func<TSign> createSignFunc)
            where TDoc : IDocumentBase<TSign>
            where TSign : IDigitalSignature
        {
            var xmlPackage = _xmlWithCacheSerializer.DeserializeToObject<TXmlPackage>(packageDescReader);
            // The package is filled before the documents because AppendDocsFromXml needs
            // package.DocFlowType to resolve each document type.
            FillPackageFromXml(package, xmlPackage);
            AppendDocsFromXml(package.DocFlowType, xmlPackage.Docs, documents, createDocFunc, createSignFunc);
        }

        protected virtual void FillPackageFromXml(IPackage package, TXmlPackage xmlPackage)
        {
            // Root element name of the concrete XML type, used as a suffix in the doc flow name
            // lookup.
            string identifier = GetPackageIdentifier(xmlPackage);
            // Resolved once and reused: the transaction type lookup, and later every document type
            // lookup, is scoped to this doc flow type.
            var docFlowType = TryGetDocFlowType(Department, xmlPackage.DocFlowType, xmlPackage.DocFlowTypeCode, identifier);
            package.DocFlowType = docFlowType;
            package.TransactionType = TryGetTransType(xmlPackage.TransactionType, xmlPackage.TransactionTypeCode, docFlowType);
            package.DocFlowId = xmlPackage.DocFlowId;
            package.Sender = ParseSubjectFromXml(xmlPackage.Sender);
            package.Receiver = ParseSubjectFromXml(xmlPackage.Receiver);
            package.SystemSender = ParseSubjectFromXml(xmlPackage.SystemSender);
            package.SystemReceiver = ParseSubjectFromXml(xmlPackage.SystemReceiver);
            package.SpecialOperator = ParseSubjectFromXml(xmlPackage.SpecialOperator);
        }

        /// <summary>
        /// Maps an XML subject to the package model. A missing element yields an empty Subject
        /// rather than null, so the package subjects are never null after loading.
        /// </summary>
        protected static ISubject ParseSubjectFromXml(Subject xmlSubject)
        {
            if (xmlSubject == null)
            {
                return new PackageDescription.Subject();
            }

            return new PackageDescription.Subject()
            {
                Id = xmlSubject.Id,
                Type = xmlSubject.Type
            };
        }

        protected static string GetPackageIdentifier(TXmlPackage xmlPackage)
        {
            // Reads XmlRootAttribute from the runtime type of the object. Without that attribute
            // the identifier is null, and TryGetDocFlowType skips its suffixed lookup.
            var attribute = (XmlRootAttribute) xmlPackage.GetType().GetCustomAttribute(typeof(XmlRootAttribute));
            return attribute?.ElementName;
        }

        private void AppendDocsFromXml<TDoc, TSign>(DocFlowType docFlowType, IList<TXmlDocument> xmlDocs, IList<TDoc> documents, Func<DocumentType, TDoc> createDocFunc, Func<TSign> createSignFunc) 
            where TDoc : IDocumentBase<TSign>
            where TSign : IDigitalSignature
        {
            // Each XML document becomes one new entry appended to documents in XML order; entries
            // already in the list are kept.
            foreach (var xmlDoc in xmlDocs)
            {
                // Type resolution throws ContainerException when nothing matches, which ends the
                // loop after earlier documents have already been added.
                var docType = TryGetDocumentType(docFlowType, xmlDoc.DocType, xmlDoc.DocTypeCode);
                var doc = createDocFunc(docType);
                documents.Add(FillDocFromXml(doc, xmlDoc, createSignFunc));
            }
        }

        protected virtual TDoc FillDocFromXml<TDoc, TSign>(TDoc document, TXmlDocument xmlDoc, Func<TSign> createSignFunc)
            where TDoc : IDocumentBase<TSign>
            where TSign : IDigitalSignature
        {
            // Overwrites the UUID that the constructor generated with the id recorded in the XML.
            document.IdDoc = xmlDoc.IdDoc;
            document.ContentType = xmlDoc.ContentType;
            document.IsDocCompress = xmlDoc.IsDocCompress;
            document.IsDocEncrypted = xmlDoc.IsDocEncrypted;
            document.OriginalFileName = xmlDoc.OriginalFileName;
            // Null when the XML document has no Content element; content loading later skips such
            // documents.
            document.FileName = xmlDoc.Content?.FileName;
            // Each XML signature is appended to the document's existing list with its file name
            // and role.
            foreach (var xmlSign in xmlDoc.DigitalSignatures)
            {
                var sign = createSignFunc();
                sign.FileName = xmlSign.FileName;
                sign.SignerRole = xmlSign.Role;
                document.DigitalSignatures.Add(sign);
            }

            return document;
        }

        /// <summary>
        /// Tries the transaction type name within the doc flow type first, then the numeric code;
        /// throws ContainerException when neither matches.
        /// </summary>
        private static TransactionType TryGetTransType(string tranType, string transTypeInCode, DocFlowType docFlowType)
        {
            if (RegulationsEnum<TransactionType, DocFlowType>.TryGetFromName(tranType, docFlowType, out var transactionType))
            {
                return transactionType;
            }

            if (RegulationsEnum<TransactionType, DocFlowType>.TryGetFromIntValue(int.Parse(transTypeInCode), docFlowType, out transactionType))
            {
                return transactionType;
            }

            throw new ContainerException($"Не удалось определить тип транзакции. Переданные параметры [{tranType}:{transTypeInCode}:{docFlowType}]");
        }

        /// <summary>
        /// Tries three lookups in order: the numeric code if one is given, then the name with the
        /// root element name appended, then the bare name. For example, name X with identifier Y
        /// looks up XY first and then X. Throws ContainerException if none of them matches.
        /// </summary>
        private static DocFlowType TryGetDocFlowType(DepartmentType department, string docFlowType, string docFlowTypeInCode, string identifier = null)
        {
            if (!string.IsNullOrEmpty(docFlowTypeInCode))
            {
                if (RegulationsEnum<DocFlowType, DepartmentType>.TryGetFromIntValue(int.Parse(docFlowTypeInCode), department, out var flowType1))
                {
                    return flowType1;
                }
            }

            if (!string.IsNullOrEmpty(identifier))
            {
                if (RegulationsEnum<DocFlowType, DepartmentType>.TryGetFromName(docFlowType+identifier, department, out var flowType1))
                {
                    return flowType1;
                }
            }

            if (RegulationsEnum<DocFlowType, DepartmentType>.TryGetFromName(docFlowType, department, out var flowType))
            {
                return flowType;
            }

            throw new ContainerException($"Не удалось определить тип документооборота. Переданные параметры [{docFlowType}:{docFlowTypeInCode}]");
        }

        /// <summary>
        /// Follows the same name-then-code order as TryGetTransType, scoped to the package's doc
        /// flow type.
        /// </summary>
        private static DocumentType TryGetDocumentType(DocFlowType docFlowType, string docTypeName, string docTypeCode)
        {
            if (RegulationsEnum<DocumentType, DocFlowType>.TryGetFromName(docTypeName, docFlowType, out var docType))
            {
                return docType;
            }

            if (RegulationsEnum<DocumentType, DocFlowType>.TryGetFromIntValue(int.Parse(docTypeCode), docFlowType, out var type))
            {
                return type;
            }

            throw new ContainerException($"Не удалось определить тип документа. Переданные параметры [{docTypeName}:{docTypeCode}]");
        }

        /// <summary>
        /// Fills only the package header; the document list in the XML is deserialized but not
        /// read.
        /// </summary>
        public void Load(XmlReader packageDescReader, IPackage package)
        {
            var xmlPackage = _xmlWithCacheSerializer.DeserializeToObject<TXmlPackage>(packageDescReader);
            FillPackageFromXml(package, xmlPackage);
        }
    }
}
