/*
 * Plugs the Cyrovel department into the shared transaction-collector base. The constructor passes
 * its six dependencies straight to the base without adding any logic. The overrides supply the
 * department, the error document-flow type and a filter on transaction types. The error type sits
 * in a readonly field set once per instance, so every call to ErrorDocFlowType returns the same
 * value.
 */
using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;
using Db.Interfaces.MainDb.Base;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Departments.CYROVEL.DocFlow;
using Common.ProgressEdo.Interfaces;
using Services.Shared;
using Services.Shared.Interfaces;
using LetterRespondent = ZalneTro.Departments.CYROVEL.DocFlow.LetterRespondent;
using Report = ZalneTro.Departments.CYROVEL.DocFlow.Report;
using DocFlowType = ZalneTro.Departments.CYROVEL.DocFlow.DocFlowType;

namespace Cyrovel.Services
{
    /// <summary>
    /// Cyrovel collector: it supplies the department, the error document-flow type and which
    /// transaction types count as disabled.
    /// </summary>
    public class TransactionCollector : TransactionCollectorBase<CyrovelDocFlow, CyrovelTransInfo>
    {
        private readonly DocFlowType _errorDocFlowType = DocFlowType.PacketProcessingError;

        /// <summary>
        /// Adds no Cyrovel-specific state here; the field initializer for the error type runs
        /// before this body.
        /// </summary>
        public TransactionCollector(ILogger<TransactionCollector> logger, IMessagePreparer messagePreparer,
            IDocFlowsRepo<CyrovelDocFlow> docFlowsRepo, ITransactionsRepo<CyrovelDocFlow, CyrovelTransInfo> transactionsRepo,
            ITransactionOrderFactory transactionOrderFactory, IProgressFactory progressFactory)
            : base(logger, messagePreparer, docFlowsRepo, transactionsRepo, transactionOrderFactory, progressFactory)
        {
        }
        
        protected override DocFlowType ErrorDocFlowType => _errorDocFlowType;
        
        protected override ZalneTro.Departments.DepartmentType DepartmentType => ZalneTro.Departments.DepartmentType.Cyrovel;

        /// <summary>
        /// Returns true only for the confirmation-quittance type of the letter-respondent flow or
        /// of the report flow. Every other type yields false, including the plain Confirmation
        /// types of both flows.
        /// </summary>
        protected override bool IsDisabledTransaction(TransactionType transaction)
        {
            return LetterRespondent.TransactionType.ConfirmationQuittance.Equals(transaction) ||
                   Report.TransactionType.ConfirmationQuittance.Equals(transaction);
        }
    }
}
