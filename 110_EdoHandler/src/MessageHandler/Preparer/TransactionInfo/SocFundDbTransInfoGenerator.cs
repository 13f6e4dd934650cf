/*
 * Builds archive transaction info for the Social Fund department and changes only how each
 * document's info is made. For every document it asks the department's description creator for a
 * description. For an error-description document inside an error notification, it renames the
 * document. It then lets the base build the DocumentInfo. Finally it replaces the display name
 * with the description when there is one and removes ".enc" and ".gz" from the file name.
 */
using System.Threading.Tasks;
using Common.Interfaces.Models.DocFlowTrans;
using EdoHandler.Regulations.Interfaces.Excluders;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using EdoHandler.Regulations.Models.DbTransAdapterInfo;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Abstractions.Xml;
using DocFlow = ZalneTro.Departments.PFR.DocFlow;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Factories.Preparer;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Description;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentErrorHandlers;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.FssMessageProcessor;
using EdoHandler.MessageHandler.Models.DocumentPraparer;
using Newtonsoft.Json.Linq;

namespace EdoHandler.MessageHandler.Preparer.TransactionInfo
{
    /// <summary>
    ///  Генератор информации о транзакции для архива
    ///  Департамент - Соцфонд
    /// </summary>
    internal class SocFundDbTransInfoGenerator : DbTransInfoGeneratorBase
    {
        private readonly ILogger<SocFundDbTransInfoGenerator> _logger;
        /// <summary>
        /// Resolves a description creator by department type.
        /// </summary>
        private readonly IDescriptionCreatorFactory _descriptionCreatorFactory;

        /// <summary>
        /// Seven dependencies go to the base generator. The logger and the description creator
        /// factory are kept here.
        /// </summary>
        public SocFundDbTransInfoGenerator(
            ISignInfoPreparer signInfoPreparer,
            IExcludedDocsTypeForOperations excludedDocsTypeForOperations,
            IXmlWithCacheSerializer xmlWithCacheSerializer,
            ILetterDescriptionCreator letterDescriptionCreator,
            IUnformalDocFlowTypes unformalDocFlowTypes,
            IDocumentErrorHandlerFactory documentErrorHandlerFactory,
            ITransactionDocumentsContentReplaceService transactionDocumentsContentReplaceService,
            ILogger<SocFundDbTransInfoGenerator> logger,
            IDescriptionCreatorFactory descriptionCreatorFactory)
            : base(
                signInfoPreparer,
                excludedDocsTypeForOperations,
                xmlWithCacheSerializer,
                letterDescriptionCreator,
                unformalDocFlowTypes,
                documentErrorHandlerFactory,
                transactionDocumentsContentReplaceService)
        {
            _logger = logger;
            _descriptionCreatorFactory = descriptionCreatorFactory;
        }

        protected override async Task<DocumentInfo> GenerateDocInfoWithName(Dictionary dictionary,
            IDocumentWithContent document,
            TransactionType transType,
            string displayName)
        {
            // The department comes from the transaction type, not from a fixed value, so the
            // creator chosen follows the transaction being processed.
            var descrCreator = _descriptionCreatorFactory.GetDescriptionCreator(transType.GetDepartmentType());
            var documentDescription = await descrCreator.CreateDescription(transType, dictionary, document);

            if (transType.Equals(DocFlow.ErrorPackageHandling.TransactionType.ErrorNotification) &&
                document.DocumentType.Equals(DocFlow.ErrorPackageHandling.DocumentType.ErrorDescription))
                displayName = DocFlow.ErrorPackageHandling.TransactionType.ErrorNotification.UserReadableDescription;

            var baseResult = await base.GenerateDocInfoWithName(dictionary, document, transType, displayName);

            if (!string.IsNullOrEmpty(documentDescription))
                baseResult.DisplayName = documentDescription;

            // Returns early so that Contains is never called on a null file name.
            if (string.IsNullOrEmpty(baseResult.FileName))
                return baseResult;

            // Replace removes every occurrence, not just a trailing extension, and runs before the
            // ".gz" step. For example, "report.xml.gz.enc" becomes "report.xml.gz" and then
            // "report.xml".
            if (baseResult.FileName.Contains(".enc"))
                baseResult.FileName = baseResult.FileName.Replace(".enc", string.Empty);
            // Like the ".enc" check, this is a case-sensitive match on ".gz" anywhere in the name.
            if (baseResult.FileName.Contains(".gz"))
                baseResult.FileName = baseResult.FileName.Replace(".gz", string.Empty);

            return baseResult;
        }
    }
}
