/*
 * Builds the records stored for a processed container: a DbTransInfo header, a list of status
 * messages and a DocFlowTransInfo describing the documents. GenerateTransInfoAsync combines all
 * three. Messages come from error flags in the result adapter's main dictionary and from
 * department-specific document errors, plus letter subject and category for unformal doc flows.
 * Document info covers the main document named by the adapter and every other document whose type
 * is not excluded. CreateAnswerDataAsync is the answer-side path: it may first replace document
 * contents, then describes only the first document. Each DocumentInfo gets a display name through
 * a fallback chain and signature info from the sign-info preparer.
 */
using Common.Interfaces.Models.DocFlowTrans;
using Common.Interfaces.Models.Common;
using Microsoft.Extensions.Logging;
using MK.ResultAdapter;
using MK.ResultAdapter.Const;
using OnlineMK.Models.Out.Dict;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Factories.Preparer;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentErrorHandlers;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Description;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.TransactionInfo;
using EdoHandler.MessageHandler.Preparer.DocumentsProcessor.Unformal;
using EdoHandler.Regulations.Extensions;
using EdoHandler.Regulations.Interfaces.Excluders;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using EdoHandler.Regulations.Models.DbTransAdapterInfo;
using EdoHandler.Regulations.Enums.Excluder;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Abstractions.Xml;
using Common.Interfaces.Enums;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Preparer.TransactionInfo
{
    /// <summary>
    /// Inherits _unformalDocFlowTypes and FindGetLetterDescription from UnformalProcessor, both
    /// used by GenerateSuccessMessageInfo. The generator factory returns this class for any
    /// department other than Fss and Pfr.
    /// </summary>
    class DbTransInfoGeneratorBase : UnformalProcessor, IDbTransInfoGenerator
    {
        /// <summary>
        /// Produces the SignInfos of every DocumentInfo built here.
        /// </summary>
        private readonly ISignInfoPreparer _signInfoPreparer;
        /// <summary>
        /// Decides which additional documents are left out of SubDocumentInfos.
        /// </summary>
        private readonly IExcludedDocsTypeForOperations _excludedDocsTypeForOperations;
        /// <summary>
        /// Supplies an error handler chosen by the department of the transaction type.
        /// </summary>
        private readonly IDocumentErrorHandlerFactory _documentErrorHandlerFactory;
        /// <summary>
        /// Used only on the answer path, before the first document is described.
        /// </summary>
        private readonly ITransactionDocumentsContentReplaceService _transactionDocumentsContentReplaceService;

        public DbTransInfoGeneratorBase(
            ISignInfoPreparer signInfoPreparer,
            IExcludedDocsTypeForOperations excludedDocsTypeForOperations,
            IXmlWithCacheSerializer xmlWithCacheSerializer, 
            ILetterDescriptionCreator letterDescriptionCreator, 
            IUnformalDocFlowTypes unformalDocFlowTypes, 
            IDocumentErrorHandlerFactory documentErrorHandlerFactory,
            ITransactionDocumentsContentReplaceService transactionDocumentsContentReplaceService) 
            : base(xmlWithCacheSerializer, letterDescriptionCreator, unformalDocFlowTypes)
        {
            _signInfoPreparer = signInfoPreparer;
            _excludedDocsTypeForOperations = excludedDocsTypeForOperations;
            _documentErrorHandlerFactory = documentErrorHandlerFactory;
            _transactionDocumentsContentReplaceService = transactionDocumentsContentReplaceService;
        }

        /// <summary>
        /// Success messages are added before error messages. For example, two error flags plus one
        /// invalid-document error give three Error messages after any subject/category messages.
        /// Returns null, not an empty list, when there is nothing to report.
        /// </summary>
        public async Task<IList<MessageInfo>> GenerateMessageInfo(TransactionType transactionType, IMkResultAdapter mkResultAdapter, IList<IDocumentWithContent> documents)
        {
            // The invalid-document errors found below are appended to this same list, so both
            // sources become one set of Error messages.
            var errors = mkResultAdapter.MainDocumentDictionary.GetAllValuesOrEmpty(MkFlagsConst.Error);
            var errorsInvalid = await _documentErrorHandlerFactory
                .GetErrorHandler(transactionType.GetDepartmentType())
                .GetErrorsInfoByDocumentsAsync(documents);

            if (errorsInvalid.Any())
            {
                foreach (var errorInvalid in errorsInvalid)
                {
                    errors.Add(errorInvalid);
                }
            }

            var messages = new List<MessageInfo>();

            // Requires a non-empty document list, because GenerateSuccessMessageInfo reads the
            // first document with First().
            var successMessages = await GenerateSuccessMessageInfo(transactionType, documents);

            if (successMessages != null)
            {
                messages.AddRange(successMessages);
            }

            var errorMessages = GenerateErrorMessageInfo(errors);
            if (errorMessages != null)
            {
                messages.AddRange(errorMessages);
            }

            return messages.Any() ? messages : null;
        }

        /// <summary>
        /// Produces one Error-state message per string, keeping order and duplicates, each stamped
        /// with the local current time. Returns null for a null or empty list, and the caller skips
        /// null results.
        /// </summary>
        public IList<MessageInfo> GenerateErrorMessageInfo(IList<string> errors)
        {
            if (errors == null || errors.Count == 0)
            {
                return null;
            }

            var messages = new List<MessageInfo>(errors.Count);

            foreach (var error in errors)
            {
                messages.Add(new MessageInfo { Date = DateTime.Now, Message = error, State = DocFlowState.Error });
            }

            return messages;
        }

        /// <summary>
        /// Copies the transaction type and doc flow id from the container's package and takes the
        /// date from the caller. No message id is set.
        /// </summary>
        public DbTransInfo GenerateWithoutMessageId(IContainer container, DateTime date)
        {
            return new DbTransInfo
            {
                TransactionType = container.Package.TransactionType,
                Date = date,
                DocFlowId = container.Package.DocFlowId
            };
        }

        /// <summary>
        /// Unlike GenerateTransInfoAsync, this leaves ListMessageInfo unset and ignores any result
        /// adapter.
        /// </summary>
        public async Task<TransInfo> CreateAnswerDataAsync(IContainer container, DateTime date)
        {
            return new TransInfo
            {
                DbTransInfo = GenerateWithoutMessageId(container, date),
                TransCommonInfo = await GenerateAnswerDocFlowTransInfoAsync(container),
            };
        }

        /// <summary>
        /// For an empty container, returns a TransactionInfo with no MainDocumentInfo. Otherwise
        /// only Documents[0] is described, and SubDocumentInfos is not filled.
        /// </summary>
        protected virtual async Task<DocFlowTransInfo> GenerateAnswerDocFlowTransInfoAsync(IContainer container)
        {
            var transCommonInfo = new DocFlowTransInfo
            {
                TransactionInfo = new global::Common.Interfaces.Models.DocFlowTrans.TransactionInfo(),
            };

            if (container.Documents.Count != 0)
            {
                // Runs before the first document is read, so the document info is built from the
                // container after any replacement.
                if (_transactionDocumentsContentReplaceService.IsSupported(container.Package.TransactionType))
                {
                    await _transactionDocumentsContentReplaceService.Replace(container, container.Package.DocFlowId);
                }
                var document = container.Documents[0];
                // Passes an empty dictionary. The display name starts as the transaction type's
                // description, so the fallback chain in GenerateDocInfoWithName applies only when
                // that is empty.
                transCommonInfo.TransactionInfo.MainDocumentInfo = await GenerateDocInfoWithName(new Dictionary(), document, container.Package.TransactionType, container.Package.TransactionType.UserReadableDescription);
            }

            return transCommonInfo;
        }

        /// <summary>
        /// The same header object is stored and passed to GenerateTransCommonInfoAsync, so the
        /// transaction type used for document info matches the stored one. Messages are built
        /// first, then common info, one after the other.
        /// </summary>
        public async Task<TransInfo> GenerateTransInfoAsync(IContainer container, IMkResultAdapter mkResultAdapter, DateTime date)
        {
            var dbTransInfo = GenerateWithoutMessageId(container, date);

            return new TransInfo
            {
                DbTransInfo = dbTransInfo,
                ListMessageInfo = await GenerateMessageInfo(container.Package.TransactionType, mkResultAdapter, container.Documents),
                TransCommonInfo = await GenerateTransCommonInfoAsync(dbTransInfo, mkResultAdapter, container.Documents),
            };
        }

        /// <summary>
        /// Returns messages only when the first document's doc flow type is unformal and a document
        /// of its letter type is present; otherwise it returns null. If both subject and category
        /// are empty, it returns an empty list. For example, subject "X" with no category yields
        /// one Success message.
        /// </summary>
        protected async Task<IList<MessageInfo>> GenerateSuccessMessageInfo(TransactionType transactionType, IList<IDocumentWithContent> documents)
        {
            var docflowType = documents.First().DocumentType.GetDocFlowType();

            if (_unformalDocFlowTypes.IsUnformalDocFlowType(docflowType))
            {
                var docType = _unformalDocFlowTypes.GetDocument(docflowType);
                if (docType != null && documents.Any(q => q.DocumentType == docType))
                {
                    // это докфлоу - сообщение, проверим тип документа

                    var letterDescription = await FindGetLetterDescription(transactionType, documents);

                    var subject = letterDescription.Subject;
                    var category = letterDescription.Category;

                    var result = new List<MessageInfo>();

                    if (!string.IsNullOrEmpty(subject))
                    {
                        // The subject message ends with a newline and the category message does
                        // not.
                        result.Add(new MessageInfo
                        {
                            Message = $"Тема: {subject}\n",
                            Date = DateTime.Now,
                            State = DocFlowState.Success
                        });
                    }

                    if (!string.IsNullOrEmpty(category))
                    {
                        result.Add(new MessageInfo
                        {
                            Message = $"Категория: {category}",
                            Date = DateTime.Now,
                            State = DocFlowState.Success
                        });
                    }

                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// Takes the first document whose name matches ignoring case (invariant culture). It throws
        /// a plain Exception when none matches, which ends the whole common-info build.
        /// </summary>
        private IDocumentWithContent GetDocByName(IList<IDocumentWithContent> documents, string filename)
        {
            var document = documents.FirstOrDefault(q => q.GetDocumentName().Equals(filename, StringComparison.InvariantCultureIgnoreCase));

            if (document == null)
            {
                throw new Exception($"Среди документов в контейнере не найден документ с именем {filename}");
            }

            return document;
        }

        /// <summary>
        /// Throws when no dictionary exists for the document. The display name comes from the
        /// ReportName flag when present, else from the fallback chain.
        /// </summary>
        private async Task<DocumentInfo> GenerateDocInfo(IDocumentWithContent document, TransactionType transType, Dictionary dictionary)
        {
            if (dictionary == null)
            {
                throw new Exception($"Переданые пустые данные для документа {document.GetDocumentName()}");
            }

            return await GenerateDocInfoWithName(dictionary, document, transType, dictionary.FirstOrDefaultTx(MkFlagsConst.ReportName));
        }

        /// <summary>
        /// Сфомировать данные для общей информации по документам внутри триназакции
        /// </summary>
        public virtual async Task<DocFlowTransInfo> GenerateTransCommonInfoAsync(DbTransInfo dbTransInfo, IMkResultAdapter mkResultAdapter, IList<IDocumentWithContent> documents)
        {
            // The main document is found by the name of the adapter's main dictionary, so that
            // name must match a file in the container.
            var mainDoc = GetDocByName(documents, mkResultAdapter.MainDocumentDictionary.Name);

            var resObject = new DocFlowTransInfo
            {
                TransactionInfo = new global::Common.Interfaces.Models.DocFlowTrans.TransactionInfo
                {
                    MainDocumentInfo = await GenerateDocInfo(mainDoc, dbTransInfo.TransactionType, mkResultAdapter.MainDocumentDictionary),
                    SubDocumentInfos = new List<DocumentInfo>()
                }
            };

            // Сформируем доп документы
            foreach (var doc in documents)
            {
                // если документ не определен, как основной и его тип не исключен из доп. операций
                if (doc != mainDoc && !_excludedDocsTypeForOperations.DocTypeExcluded(ExcludeOperationType.DbTransInfoGenerator, doc.DocumentType))
                {
                    // Looks up each additional document's dictionary by its name. If none is found
                    // (null), GenerateDocInfo throws.
                    var dicttionary = mkResultAdapter.GetDocumentDictionary(doc.GetDocumentName());
                    resObject.TransactionInfo.SubDocumentInfos.Add(await GenerateDocInfo(doc, dbTransInfo.TransactionType, dicttionary));
                }
            }

            return resObject;
        }

        /// <summary>
        /// The name falls back in order: the given name, then the document type description, then
        /// the transaction type description, then the document type Name. For example, an empty
        /// report name and an empty document type description yield the transaction type
        /// description.
        /// </summary>
        protected virtual async Task<DocumentInfo> GenerateDocInfoWithName(Dictionary dictionary, IDocumentWithContent document, TransactionType transType, string displayName)
        {
            if (string.IsNullOrEmpty(displayName))
            {
                displayName = document.DocumentType.UserReadableDescription;
            }

            if (string.IsNullOrEmpty(displayName))
            {
                displayName = transType.UserReadableDescription;
            }

            if (string.IsNullOrEmpty(displayName))
            {
                displayName = document.DocumentType.Name;
            }

            // IdIntoContainer and FileName tie this entry to the document inside the container;
            // SignInfos is awaited per document.
            var resObject = new DocumentInfo
            {
                DocumentType = document.DocumentType,
                IdIntoContainer = document.IdDoc,
                DisplayName = displayName,
                FileName = document.GetDocumentName(),
                SignInfos = await _signInfoPreparer.Generate(transType, document),
                Code = document.DocumentType.GetCode(),
            };

            return resObject;
        }
    }
}
