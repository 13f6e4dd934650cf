/*
 * Specialises the shared pre-fetch pipeline for FSS document flows by supplying the department
 * identity and overriding the hooks the base class calls. The constructor forwards most
 * dependencies to the base and keeps FSS-specific ones for its own overrides. GetVisualizeContent
 * decides which name and stream to return for each document: some flow types pass the raw content
 * through, FSS notices are rebuilt by the notice loader, and other documents go through the
 * document content manager. GetAdditionalData and GetContentFetchResult build the metadata and the
 * download link for a flow-state PDF. AddVisualizationParams adds extra template keys for two
 * specific flow and transaction combinations.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using CommonHandler.Interface.ContentLoader;
using CommonHandler.Interface.DocCircInfo;
using Config.Interfaces;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.Entities.MainDb.Response;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo.Common;
using Db.Interfaces.PoADb.Repo;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using Fss.Services.Interfaces;
using MK.Interface;
using MK.Interface.Models.Impl.VisualizationParams;
using Services.Shared.Generics;
using Services.Shared.Interfaces.Generics;
using Services.Shared.Models;
using TempFldOperator.Interfaces;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Extensions.Regulations;

namespace Fss.Services
{
    public class ContentPreFetcher : ContentPreFetcherBase<FssDocFlow, FssTransInfo>
    {
        /// <summary>
        /// Resolves a document into a name and stream pair; GetVisualizeContent uses that stream in
        /// every path after the early return.
        /// </summary>
        private readonly IDocumentContentManagerAdapter _documentContentManager;
        /// <summary>
        /// Queried only in AddVisualizationParams, to read the request UUID from the first response
        /// stored for a notification flow.
        /// </summary>
        private readonly IDocFlowResponseRepo<FssResponse> _fssResponseRepo;
        /// <summary>
        /// Turns a notice stream into the final name and stream pair, replacing whatever name the
        /// content manager produced.
        /// </summary>
        private readonly IFssNoticeContentLoader _fssNoticeContentLoader;
        private readonly IFssTC300ContentLoader _fssTc300ContentLoader;

        public ContentPreFetcher(
            ICertLoader certLoader,
            ITempFldOperator tempFldOperator,
            IPackageFileExtractor packageFileExtractor,
            IMk mk,
            IContentPreparer<FssDocFlow> contentPreparer,
            IDocCircInfoGenerator docCircInfoGenerator,
            IWebAppConfig webAppConfig,
            ITransactionsRepo<FssDocFlow, FssTransInfo> transactionsRepo,
            IDocFlowsRepo<FssDocFlow> docFlowsRepo,
            ILegalPersonRepo legalPersonRepo,
            INaturalPersonRepo naturalPersonRepo,
            IMkVisualizationBuilder mkVisualizationBuilder,
            IDocumentContentManagerAdapter documentContentManager,
            Common.ProgressEdo.Interfaces.IProgressFactory progressFactory,
            IDocFlowResponseRepo<FssResponse> docFlowResponseRepo,
            IFssNoticeContentLoader fssNoticeContentLoader,
            IAdditionalDocInfoCreatorFactory additionalDocInfoCreatorFactory,
            IBoxesRepo boxesRepo,
            IFssTC300ContentLoader fssTc300ContentLoader)
            : base(
                certLoader,
                tempFldOperator,
                packageFileExtractor,
                mk,
                contentPreparer,
                docCircInfoGenerator,
                webAppConfig,
                transactionsRepo,
                docFlowsRepo,
                legalPersonRepo,
                naturalPersonRepo,
                mkVisualizationBuilder,
                progressFactory,
                boxesRepo,
                additionalDocInfoCreatorFactory)
        {
            _documentContentManager = documentContentManager;
            _fssResponseRepo = docFlowResponseRepo;
            _fssNoticeContentLoader = fssNoticeContentLoader;
            _fssTc300ContentLoader = fssTc300ContentLoader;
        }

        protected override ZalneTro.Departments.DepartmentType DepartmentType => ZalneTro.Departments.DepartmentType.Fss;

        /// <summary>
        /// This is the same lowercase key that appears as the fss segment of the link built in
        /// GetContentFetchResult.
        /// </summary>
        protected override string DepartmentName => "fss";

        protected override async Task<(string name, Stream stream)> GetVisualizeContent(
            DocFlowType docFlowType,
            TransactionType transactionType,
            int documentCode,
            Stream content)
        {
            // Sick leave requests, sick leaves and main-economic-activity confirmations skip type
            // resolution entirely. Their original stream is returned with an empty name, so none
            // of the branches below apply to them.
            if (docFlowType == ZalneTro.Departments.FSS.DocFlow.DocFlowType.RequestSickLeave
                || docFlowType == ZalneTro.Departments.FSS.DocFlow.DocFlowType.SickLeave
                || docFlowType == ZalneTro.Departments.FSS.DocFlow.DocFlowType.ConfirmationOfTheMainEconomicActivity)
            {
                return (string.Empty, content);
            }

            // The numeric document code is resolved together with the flow type, and the checks
            // below compare against that resolved DocumentType.
            var documentType = DocumentType.FromIntValue(documentCode, docFlowType);

            // From here on, every return uses the manager's stream rather than the original
            // content.
            var r = await _documentContentManager.GetStreamWithNameAsync(transactionType, documentType, content);

            // A notice inside a notification flow is handed to the notice loader, which supplies
            // both the name and the stream.
            if (docFlowType == ZalneTro.Departments.FSS.DocFlow.DocFlowType.Notification
                && documentType == ZalneTro.Departments.FSS.DocFlow.Notification.DocumentType.NoticeFSS)
            {
                return await _fssNoticeContentLoader.GetContent(r.Stream);
            }

            // Acceptance-for-processing notifications keep their stream but lose the name unless
            // the transaction is a result download. For example, a DownloadResult transaction with
            // this document type falls through and returns r.Name.
            if (transactionType != ZalneTro.Departments.FSS.DocFlow.Report.TransactionType.DownloadResult
                && documentType == ZalneTro.Departments.FSS.DocFlow.Report.DocumentType.AcceptanceForProcessingNotification)
            {
                return (string.Empty, r.Stream);
            }
            return (r.Name, r.Stream);
        }

        /// <summary>
        /// Label and value pairs shown with the flow's state. Every value comes from the flow
        /// entity except the program description, which is read from configuration.
        /// </summary>
        protected override Dictionary<string, string> GetAdditionalData(IWebAppConfig config, FssDocFlow docFlow)
        {
            return new Dictionary<string, string>
            {
                { "Идентификатор документооборота", docFlow.DocFlowId },
                { "РНС", docFlow.Rns },
                { "Наименование", docFlow.DocFlowName },
                { "Версия формата", docFlow.VersForm },
                { "Дата отчетности", docFlow.ReportingYear },
                { "Название программы", config.ProductInfo.CommonDesc }
            };
        }

        /// <summary>
        /// The URL part embeds the caller's guid followed by the flow's database Id; for example,
        /// guid g and Id 42 give api/fss/docflowStateVisualization/g/42.
        /// </summary>
        protected override ContentFetchResult GetContentFetchResult(FssDocFlow docFlow, System.Guid guid)
        {
            return new ContentFetchResult
            {
                FileName = "Состояние документооборота " + docFlow.DocFlowName + ".pdf",
                LoadedUrlPart = $"api/fss/docflowStateVisualization/{guid}/{docFlow.Id}"
            };
        }

        /// <summary>
        /// Adds at most one key per call. It adds the organisation name for a
        /// main-economic-activity confirmation at transaction code 1, or the request UUID for a
        /// notification's RequestCheckData document at transaction code 1. Any other combination
        /// leaves the parameters unchanged.
        /// </summary>
        protected override async Task AddVisualizationParams(FssDocFlow docFlow, int transCode, int docCode, VisualizationParams paramsVisualization)
        {
            // The entity stores the flow type as a code, so the enum value is converted with
            // GetCode before the comparison.
            if (docFlow.DocFlowType == ZalneTro.Departments.FSS.DocFlow.DocFlowType.ConfirmationOfTheMainEconomicActivity.GetCode()
                && transCode == 1)
            {
                paramsVisualization.Keys.Add("fc_naim_org_poved", new List<string> { docFlow.OrgName });
            }

            else if (
                docFlow.DocFlowType == ZalneTro.Departments.FSS.DocFlow.DocFlowType.Notification.GetCode()
                && transCode == 1
                && docCode == ZalneTro.Departments.FSS.DocFlow.Notification.DocumentType.RequestCheckData.GetCode())
            {
                // Only the first response linked by IdDocFlow to this flow's Id is consulted.
                var response = await _fssResponseRepo.GetFirstWhereAsync(r => r.IdDocFlow == docFlow.Id);
                // With no stored response there is no UUID, so the key is left out instead of
                // being added empty.
                if (response == null)
                {
                    return;
                }
                paramsVisualization.Keys.Add("fc_notice_fss_uuid", new List<string> { response.ReqUuid });
            }
        }
    }
}
