/*
 * Adds archive input and output on top of the base loader. Load reads the description, then pulls
 * each document's file and each signature's file out of the archive into temp streams. Save builds
 * the XML header from the package and writes every document's content and signature files into the
 * archive under generated names. It records those names in the XML and stores the description
 * entry last. Codes are written with at least two digits, and a null regulation value or a code
 * that is not positive throws ContainerException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Archive;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Exceptions;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Helpers.PackageDescription;
using ZalneTro.Abstractions.Temp;
using ZalneTro.Abstractions.Xml;
using ZalneTro.PackageDescription.Xml.Base;

namespace ZalneTro.PackageProcessors.Base
{
    internal abstract class PackageProcessorWithContent<TXmlPackage, TXmlDocument>: PackageProcessor<TXmlPackage, TXmlDocument>, IPackageProcessorWithContent where TXmlPackage: Package<TXmlDocument>, new() where TXmlDocument: Document, new()
    {
        private readonly ILogger<PackageProcessorWithContent<TXmlPackage, TXmlDocument>> _logger;
        private readonly IXmlWithCacheSerializer _xmlWithCacheSerializer;
        private readonly ITempManager _tempManager;
        private readonly IDocumentFactory _documentFactory;
        private readonly IDigitalSignatureFactory _digitalSignatureFactory;

        protected internal PackageProcessorWithContent(ILogger<PackageProcessorWithContent<TXmlPackage, TXmlDocument>> logger,
            ILogger<PackageProcessor<TXmlPackage,TXmlDocument>> loggerBase, IXmlWithCacheSerializer xmlWithCacheSerializer, 
            ITempManager tempManager, IDocumentFactory documentFactory, IDigitalSignatureFactory digitalSignatureFactory) 
            : base(loggerBase, xmlWithCacheSerializer, documentFactory, digitalSignatureFactory)
        {
            _logger = logger;
            _xmlWithCacheSerializer = xmlWithCacheSerializer;
            _tempManager = tempManager;
            _documentFactory = documentFactory;
            _digitalSignatureFactory = digitalSignatureFactory;
        }

        public async Task Load(XmlReader packageDescReader, IPackage package, IList<IDocumentWithContent> documents, IArchiveManager archiveManager)
        {
            Func<DocumentType, IDocumentWithContent> createDocFunc = docType => _documentFactory.CreateWithContent(docType);
            Func<IDigitalSignatureWithContent> createSignFunc = () => _digitalSignatureFactory.CreateWithContent();
            // Descriptions are loaded first so every document and signature has its archive file
            // name before contents are fetched.
            LoadBase(packageDescReader, package, documents, createDocFunc, createSignFunc);
            await AppendContents(documents, archiveManager);
        }

        public async Task Save(IPackage package, IList<IDocumentWithContent> documents, IArchiveManager archiveManager)
        {
            var resXmlPackage = CreateCommonPackageDesc(package);
            
            // Docs is replaced with a fresh list, so each saved document appears once, in the
            // order of documents.
            resXmlPackage.Docs = new List<TXmlDocument>();
            foreach (var dtoDoc in documents)
            {
                // Documents are awaited one at a time: each document's files are written to the
                // archive before the next document is built.
                resXmlPackage.Docs.Add(await OnPackageBuildCreateDoc(archiveManager, dtoDoc));
            }

            // The description is written last, after all content entries, encoded as windows-1251.
            await archiveManager.LoadTo(PackageDescEntryName, 
                _xmlWithCacheSerializer.SerializeXml(resXmlPackage, Encoding.GetEncoding("windows-1251")));

        }


        protected virtual async Task AppendDocContent(IDocumentWithContent document, IArchiveManager archiveManager)
        {
            // A document with no recorded file name keeps a null Content.
            if (document.FileName != null)
            {
                _logger.LogTrace($"Вытаскиваем из архива файл контента документа [{document.FileName}]");
                // A missing entry is logged and the file name is cleared, so the document stays in
                // the list with no content.
                if (!archiveManager.CheckContentExist(document.FileName))
                {
                    _logger.LogWarning($"В архиве не найдено файла с именем [{document.FileName}]");
                    document.FileName = null;
                }
                else
                {
                    // The temp stream is filled from the archive and handed to the document, which
                    // then holds it.
                    var docContent = _tempManager.CreateStream();
                    await archiveManager.GetStream(document.FileName, docContent);
                    document.Content = docContent;
                }
            }

            foreach (var digitalSignature in document.DigitalSignatures)
            {
                if (digitalSignature.FileName != null)
                {
                    _logger.LogTrace($"Вытаскиваем из архива файл контента подписи [{digitalSignature.FileName}]");
                    if (!archiveManager.CheckContentExist(digitalSignature.FileName))
                    {
                        _logger.LogWarning($"В архиве не найдено файла с именем [{digitalSignature.FileName}]");
                        // Clearing the name marks this signature for removal below.
                        digitalSignature.FileName = null;
                    }
                    else
                    {
                        var docContent = _tempManager.CreateStream();
                        await archiveManager.GetStream(digitalSignature.FileName, docContent);
                        digitalSignature.Content = docContent;
                    }
                }
            }

            // ToList takes a snapshot of the matches, so removing from DigitalSignatures does not
            // disturb the enumeration. Signatures that never had a file name are removed as well.
            foreach (var item in document.DigitalSignatures.Where(x => x.FileName == null).ToList())
            {
                document.DigitalSignatures.Remove(item);
            }
        }

        protected virtual TXmlPackage CreateCommonPackageDesc(IPackage package)
        {
            // Parsing DocFlowType first means a null doc flow type throws ContainerException
            // before FormatVersion is read from it.
            var packageDocFlowParse = Parse(package.DocFlowType);
            var transactionTypeParse = Parse(package.TransactionType);

            return new TXmlPackage()
            {
                DocFlowId = package.DocFlowId,
                Receiver = ParseSubject(package.Receiver),
                Sender = ParseSubject(package.Sender),
                SystemReceiver = ParseSubject(package.SystemReceiver),
                SystemSender = ParseSubject(package.SystemSender),
                SpecialOperator = ParseSubject(package.SpecialOperator),
                VersionFormat = package.DocFlowType.FormatVersion,
                //Specifical
                DocFlowType = packageDocFlowParse.name,
                DocFlowTypeCode = packageDocFlowParse.code,
                TransactionType = transactionTypeParse.name,
                TransactionTypeCode = transactionTypeParse.code
            };
        }

        /// <summary>
        /// Reverse of ParseSubjectFromXml: a null subject, or one whose Id and Type are both empty,
        /// becomes null. An empty Subject created when loading a missing element is therefore
        /// written back as null.
        /// </summary>
        protected static Subject ParseSubject(ISubject dtoSubject)
        {
            if (dtoSubject == null)
            {
                return null;
            }

            if (string.IsNullOrEmpty(dtoSubject.Id) && string.IsNullOrEmpty(dtoSubject.Type))
            {
                return null;
            }

            return new Subject()
            {
                Id = dtoSubject.Id,
                Type = dtoSubject.Type
            };
        }

        protected virtual async Task<TXmlDocument> OnPackageBuildCreateDoc(IArchiveManager archiveManager, IDocumentWithContent dtoDoc)
        {
            // Throws ContainerException if the document has no type or its code is not positive.
            var documentTypeParse = Parse(dtoDoc.DocumentType);

            var resDoc = new TXmlDocument
            {
                ContentType = dtoDoc.ContentType,
                Content = GetDocumentContentByContent(dtoDoc.Content),
                IdDoc = dtoDoc.IdDoc,
                IsDocCompress = dtoDoc.IsDocCompress,
                IsDocEncrypted = dtoDoc.IsDocEncrypted,
                OriginalFileName = dtoDoc.OriginalFileName,
                //Specifical
                DocTypeCode = documentTypeParse.code,
                DocType = documentTypeParse.name
            };

            if (dtoDoc.Content != null)
            {
                // Content goes into the archive under the same generated name recorded in the XML.
                await archiveManager.LoadTo(resDoc.Content.FileName, dtoDoc.Content);
            }

            // A null or empty signature list leaves the XML document without signatures.
            if (dtoDoc.DigitalSignatures == null)
            {
                return resDoc;
            }

            if (dtoDoc.DigitalSignatures.Count == 0)
            {
                return resDoc;
            }

            foreach (var dtoSign in dtoDoc.DigitalSignatures)
            {
                // Only signatures not flagged IsPkcs7Sign are written; flagged ones get neither an
                // XML entry nor an archive file.
                if (!dtoSign.IsPkcs7Sign)
                {
                    // Each of these signatures gets its own generated name, used both in the XML
                    // entry and as the archive entry name.
                    var fileName = PackageDescriptionHelper.GenerateContainerFileName();
                    resDoc.DigitalSignatures.Add(new PackageDescription.Xml.Base.DigitalSignature()
                    {
                        FileName = fileName,
                        Role = dtoSign.SignerRole,
                    });
                    await archiveManager.LoadTo(fileName, dtoSign.Content);
                }
            }

            return resDoc;
        }

        /// <summary>
        /// Documents are processed one after another, and each is awaited before the next.
        /// </summary>
        private async Task AppendContents(IList<IDocumentWithContent> documents, IArchiveManager archiveManager)
        {
            foreach (var dtoDoc in documents)
            {

                await AppendDocContent(dtoDoc, archiveManager);
            }
        }

        /// <summary>
        /// Returns the regulation value's Name and its code formatted by ParseIntCodeByRule; a null
        /// value throws ContainerException.
        /// </summary>
        private static (string name, string code) Parse<TEnum, TBaseType>(RegulationsEnum<TEnum, TBaseType> packageDocFlowType) where TEnum: RegulationsEnum<TEnum, TBaseType> where TBaseType: IEquatable<TBaseType>, IComparable<TBaseType>
        {
            if (packageDocFlowType == null)
            {
                throw new ContainerException($"Пустое описание типа документооборота!");
            }

            return (packageDocFlowType.Name, ParseIntCodeByRule(packageDocFlowType.Value.Code));
        }

        /// <summary>
        /// Pads single-digit codes with a leading zero: 5 becomes "05" and 12 stays "12", while 0
        /// or a negative code throws ContainerException.
        /// </summary>
        private static string ParseIntCodeByRule(int inputCode)
        {
            if (inputCode <= 0)
            {
                throw new ContainerException($"Тип чего либо не должен быть отрицателен или равен 0! Равен он при этом [{inputCode}]");
            }

            if (inputCode <= 9)
            {
                return $"0{inputCode}";
            }

            return inputCode.ToString();
        }

        /// <summary>
        /// No content means no DocumentContent element; otherwise a new container file name is
        /// generated on each call.
        /// </summary>
        private static DocumentContent GetDocumentContentByContent(Stream content)
        {
            if (content == null)
            {
                return null;
            }

            return new DocumentContent
            {
                FileName = PackageDescriptionHelper.GenerateContainerFileName()
            };
        }
    }
}
