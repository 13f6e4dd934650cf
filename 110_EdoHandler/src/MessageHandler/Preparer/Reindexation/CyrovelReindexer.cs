/*
 * Refills the reporting range of report flows for one box. ReindexateAsync walks the flows in the
 * report group that were sent in 2022 or later. For each flow it finds the report transaction and
 * loads the stored email that carried it. The email is unpacked as an incoming container, and its
 * extracted result is built with content. The cumulative period value from the main document is
 * then saved on the flow. A flow with no transaction or no stored email is logged and skipped, one
 * with an empty message id is skipped silently, and any exception is logged so the loop moves on.
 */
using System;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;
using Db.Interfaces.MainDb.Base;
using Db.Interfaces.MainDb.Repo.Common;
using EdoHandler.Regulations.Enums.Departments.CYROVEL;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Abstractions.TypeIds;
using MK.ResultAdapter;
using MK.ResultAdapter.Const;
using ReportTransactionType = ZalneTro.Departments.CYROVEL.DocFlow.Report.TransactionType;

namespace EdoHandler.MessageHandler.Preparer.Reindexation
{
    /// <summary>
    /// Реиндексация Росстата
    /// </summary>
    internal class CyrovelReindexer : 
        ReindexerBase< CyrovelDocFlow, CyrovelTransInfo>
    {
        private readonly ILogger<CyrovelReindexer> _logger;
        /// <inheritdoc />
        public CyrovelReindexer(IDocFlowsRepo<CyrovelDocFlow> docFlowsRepo,
            ITransactionsRepo<CyrovelDocFlow, CyrovelTransInfo> transactionsRepo, 
            IEmailFilesRepo emailFilesRepo,
            IContainerLoader containerLoader,
            IMkResultBuilder mkResultBuilder,
            ILogger<CyrovelReindexer> logger) 
            : base(docFlowsRepo, transactionsRepo, emailFilesRepo, containerLoader, mkResultBuilder)
        {
            _logger = logger;
        }

        /// <inheritdoc />
        public override DepartmentType DepartamentType => ZalneTro.Departments.DepartmentType.Cyrovel;

        /// <inheritdoc />
        public override async Task ReindexateAsync(string boxName)
        {
            // получаем список направленных в Росстат отчетных документов
            foreach (var docFlow in _docFlowsRepo.DbSet.Where(r => 
                r.GroupId == CyrovelGroups.Reports.Value && r.SendDate.Year >= 2022 && r.BoxName == boxName))
            {
                // Errors are caught per flow, so one failing flow neither stops the loop nor
                // undoes flows already updated.
                try
                {
                    //транзакция получения отчета
                    var tranaction = await _transactionsRepo.GetFirstWhereAsync(r =>
                        r.DocFlowId == docFlow.Id &&
                        r.TransCode == ReportTransactionType.Report.GetCode());

                    if (tranaction == null)
                    {
                        _logger.LogError($"Для документа с Id {docFlow.Id} не найдена транзакция");
                        continue;
                    }

                    // Without a message id there is no email to look up, so the flow keeps its
                    // current range and no log entry is written.
                    if (string.IsNullOrEmpty(tranaction.MessageId))
                        continue;

                    //получаем письмо для транзакции получения отчета
                    var email = await _emailFilesRepo.GetFirstWhereAsync(r => r.EmailId == tranaction.MessageId);

                    if (email == null)
                    {
                        _logger.LogError($"Для транзакции с Id {tranaction.Id} не найдена запись в emails_files по Id {tranaction.MessageId}");
                        continue;
                    }

                    // The stored email bytes are wrapped in a memory stream that lives until the
                    // end of this iteration, covering both loading and result building.
                    using var stream = new MemoryStream(email.Content);
                    //реиндексируем полученный документ
                    var container = await _containerLoader.LoadUnpackedContainer(email.FileName, stream, ZalneTro.Abstractions.Enums.LoadContainerDirection.Incoming);                 
                    var extractMk = await _mkResultBuilder.BuildAsync(container, withContent: true);
                    // The cumulative-period flag from the main document's dictionary becomes the
                    // flow's new reporting range.
                    var reportingRange = extractMk.MainDocumentDictionary.FirstOrDefaultTx(MkFlagsConst.FcPeriodCumulative);
                    
                    docFlow.ReportingRange = reportingRange;
                    // Each flow is saved as soon as it is changed, while the query over DbSet is
                    // still being enumerated.
                    await _docFlowsRepo.UpdateAsync(docFlow);
                }
                catch (Exception ex)
                {
                    // Only the exception message is logged, without the flow id, so this entry
                    // alone does not identify which flow failed.
                    _logger.LogError(ex.Message);
                }
            }
        }
    }
}
