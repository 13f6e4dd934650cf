/*
 * Builds an IMkResultAdapter for a container. If the container holds a single document with no
 * content, BuildAsync returns a result built locally. Otherwise it turns the container into a
 * DocumentBatch whose streams are registered in the stream provider and passes the batch to
 * _mk.Extract inside OperateWithRemove, so the streams are released afterwards. It then parses the
 * returned result into an OnlineMkResultDto, adds empty dictionaries for attachment documents in
 * some Fss packages, and wraps the DTO in MkResultAdapter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using EdoHandler.Regulations.Enums.Excluder;
using EdoHandler.Regulations.Interfaces.Excluders;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using MK.Interface;
using MK.Interface.Models.Impl;
using MK.ResultAdapter;
using MK.ResultAdapter.Const;
using Microsoft.Extensions.Logging;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor;
using EdoHandler.Regulations.Extensions;
using OnlineMK.Models.Common;
using OnlineMK.Models.Common.DocumentInfo;
using OnlineMK.Models.Out;
using OnlineMK.Models.Out.Dict;
using StreamProvider.Abstraction;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Abstractions.Managers;

namespace EdoHandler.Regulations.Handlers.MkResult
{
    /// <inheritdoc cref="MkResultBase" />
    public class MkResultBuilder : MkResultBase, IMkResultBuilder
    {
        private readonly IDocumentContentManagerAdapter _documentContentManagerAdapter;
        private readonly IDocumentContentManager _documentContentManager;
        private readonly IExcludedDocsTypeForOperations _excludedDocsTypeForOperations;
        private readonly IMk _mk;
        /// <inheritdoc />
        public MkResultBuilder(ILogger<MkResultBuilder> logger,
            IMk mk,
            IStreamProvider streamProvider,
            IDocumentContentManagerAdapter documentContentManagerAdapter,
            IExcludedDocsTypeForOperations excludedDocsTypeForOperations,
            IDocumentContentManager documentContentManager) : base(streamProvider, logger)
        {
            _mk = mk;
            _documentContentManagerAdapter = documentContentManagerAdapter;
            _excludedDocsTypeForOperations = excludedDocsTypeForOperations;
            _documentContentManager = documentContentManager;
        }

        /// <inheritdoc />
        public async Task<IMkResultAdapter> BuildAsync(IContainer container, bool useMkOnline = true, bool unpackDocContent = true)
        {
            // A container with exactly one document whose Content is null skips extraction
            // entirely. An empty container fails the Count == 1 test, so First() is never reached
            // and it takes the normal path.
            if (container.Documents.Count == 1 && container.Documents.First().Content == null)
            {
                return GenerateEmptyMkResultAdapter(container);
            }

            // The batch's streams are added to the provider while it is built, so the call that
            // follows runs inside OperateWithRemove to release them.
            var docBatch = await CreateDocumentBatch(container, useMkOnline, unpackDocContent);
            var mkResult = await OperateWithRemove(docBatch, async docBach => await _mk.Extract(docBatch),
                "извлечении параметров");

            // The extraction result is parsed first because the Fss dictionaries are appended to
            // the parsed DTO, not to the batch.
            var dto = QueueResultAdapter.Parse(mkResult);
            
            AddFssAttachmentsDictionaries(dto, container);
            
            return new MkResultAdapter(dto);
        }

        /// <summary>
        /// Department, document flow and transaction codes are read once and copied into every
        /// document's IdentificationDocInfo; only the document type code varies per document.
        /// </summary>
        private async Task<DocumentBatch> CreateDocumentBatch(IContainer container, bool useMkOnline, bool unpackDocContent = true)
        {
            var documentBatch = new DocumentBatch();
            var documents = new List<Document>(container.Documents.Count);
            var departCode = container.Department.GetCode();
            var docFlowCode = container.Package.DocFlowType.GetCode();
            var transactionCode = container.Package.TransactionType.GetCode();

            foreach (var containerDocument in container.Documents)
            {
                // Document types excluded for the MkBuilder operation get no stream and no batch
                // entry, so they can never become the main document.
                if (_excludedDocsTypeForOperations.DocTypeExcluded(ExcludeOperationType.MkBuilder,
                    containerDocument.DocumentType))
                {
                    continue;
                }

                Stream stream;
                // With unpackDocContent set, the stream comes from the content manager adapter,
                // which also receives the package's transaction type. Otherwise the stream comes
                // from the content manager's UnpackDocumentNewStream, which receives only the
                // document.
                if (unpackDocContent)
                {
                    stream = await _documentContentManagerAdapter.GetStreamAsync(container.Package.TransactionType, containerDocument);
                }
                else
                {
                    stream = await _documentContentManager.UnpackDocumentNewStream(containerDocument);                 
                }
                
                // IdDocument is the key the stream provider returns for this stream, and
                // OperateWithRemove later removes the stream by that same key.
                documents.Add(new Document()
                {
                    IdDocument = _streamProvider.Add(stream),
                    FileName = containerDocument.GetDocumentName(),
                    IdentificationDocInfo = new IdentificationDocInfo()
                    {
                        DepartmentTypeCode = departCode,
                        DocCircTypeCode = docFlowCode,
                        TransactionTypeCode = transactionCode,
                        DocTypeCode = containerDocument.DocumentType.GetCode(),
                    },
                });
            }

            // Documents are sorted ascending by DocTypeCode and the first one becomes main. For
            // example, codes 5, 2 and 7 make the document with code 2 the main one. OrderBy is
            // stable, so documents with equal codes keep container order. If every document was
            // excluded, the batch is sent with an empty list and no main document.
            if (documents.Any())
            {
                documents = documents.OrderBy(q => q.IdentificationDocInfo.DocTypeCode).ToList();
                documents[0].IsMain = true;
            }

            documentBatch.DocsToValidate = documents;
            documentBatch.UseMkOnline = useMkOnline;
            return documentBatch;
        }

        /// <summary>
        /// Builds a result without calling _mk. It holds one dictionary named after the container's
        /// first document, with IsMainDoc set to "true", and one empty dictionary named
        /// MainDictionaryName.
        /// </summary>
        public IMkResultAdapter GenerateEmptyMkResultAdapter(IContainer container)
        {
            var result = new OnlineMkResultDto 
            { 
                Dictionaries = new List<Dictionary>()
            };
            var fileDictionary = new Dictionary()
            {
                Dictionaries = new List<DictionaryPair>()
                {
                    new DictionaryPair()
                    {
                        Key = MkFlagsConst.IsMainDoc,
                        Value = "true",
                    }
                },
                Name = container.Documents.First().GetDocumentName(),
            };
            var mainDictionary = new Dictionary()
            {
                Dictionaries = new List<DictionaryPair>(),
                Name = MkFlagsConst.MainDictionaryName,
            };

            result.Dictionaries.Add(fileDictionary);
            result.Dictionaries.Add(mainDictionary);

            return new MkResultAdapter(result);
        }

        private void AddFssAttachmentsDictionaries(OnlineMkResultDto dto, IContainer container)
        {
            // Because && binds tighter than ||, a Subscription package qualifies on its flow type
            // alone. A Notification package must also be a first transaction and contain an
            // Attachment or Application document.
            if (container.Package.DocFlowType.Equals(ZalneTro.Departments.FSS.DocFlow.DocFlowType.Subscription) ||
                container.Package.DocFlowType.Equals(ZalneTro.Departments.FSS.DocFlow.DocFlowType.Notification) &&
                container.Package.TransactionType.IsFirstTransaction &&
                container.Documents.Any(
                    doc => doc.DocumentType == ZalneTro.Departments.FSS.DocFlow.Subscription.DocumentType.Attachment ||
                           doc.DocumentType == ZalneTro.Departments.FSS.DocFlow.Notification.DocumentType.Application)) 
            {
                // Each Attachment or Application document gets an empty dictionary named after it.
                // A Subscription package without such documents passes the check above but adds
                // nothing here.
                foreach (var document in container.Documents.Where(
                    doc => doc.DocumentType == ZalneTro.Departments.FSS.DocFlow.Subscription.DocumentType.Attachment ||
                           doc.DocumentType == ZalneTro.Departments.FSS.DocFlow.Notification.DocumentType.Application))
                {
                    dto.Dictionaries.Add(new Dictionary()
                    {
                        Dictionaries = new List<DictionaryPair>(),
                        Name = document.GetDocumentName(),
                    });
                }
            }
            
        }
    }
}
