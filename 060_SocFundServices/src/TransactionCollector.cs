/*
 * Specializes transaction extraction for social fund document flows. It names the Pfr department
 * and the error-package document flow type, and it answers the base class's IsDisabledTransaction
 * question from a fixed set of transaction types. That set is built once per instance and only
 * read afterwards.
 */
using System.Collections.Generic;
using Common.ProgressEdo.Interfaces;
using Db.Interfaces.Entities.MainDb.DocFlows.SocFund;
using Db.Interfaces.MainDb.Base;
using Microsoft.Extensions.Logging;
using Services.Shared;
using Services.Shared.Interfaces;
using SocFund.Services.Models;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Departments;
using DepartmentType = ZalneTro.Departments.DepartmentType;
using DocFlowType = ZalneTro.Abstractions.Abstract.DocFlowType;
using TransactionType = ZalneTro.Abstractions.Abstract.TransactionType;
using PfrDocFlowType = ZalneTro.Departments.PFR.DocFlow.DocFlowType;
using ErrorPackageTransactionType = ZalneTro.Departments.PFR.DocFlow.ErrorPackageHandling.TransactionType;
using ReportEfsTransactionType = ZalneTro.Departments.PFR.DocFlow.ReportEfs.TransactionType;

namespace SocFund.Services
{
    /// <summary>
    /// Сервис извлечения транзакций
    /// </summary>
    public class TransactionCollector : TransactionCollectorBase<SocFundDocFlow, SocFundTransInfo>
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="logger">Логгер</param>
        /// <param name="messagePreparer">Сервис подготовки сообщений</param>
        /// <param name="docFlowsRepo">Репозиторий документов</param>
        /// <param name="transactionsRepo">Репозиторий информации о транзакциях</param>
        public TransactionCollector(ILogger<TransactionCollector> logger,
            IMessagePreparer messagePreparer,
            IDocFlowsRepo<SocFundDocFlow> docFlowsRepo,
            ITransactionsRepo<SocFundDocFlow, SocFundTransInfo> transactionsRepo, 
            ITransactionOrderFactory transactionOrderFactory, 
            IProgressFactory progressFactory) 
            : base(logger, messagePreparer, docFlowsRepo, transactionsRepo, transactionOrderFactory, progressFactory)
        {
        }

        /// <summary>
        /// Holds types from two document flow kinds, report EFS and error-package handling, stored
        /// under the common TransactionType. Membership uses the set's default equality for that
        /// type.
        /// </summary>
        private readonly ISet<TransactionType> _disabledTransactions = new HashSet<TransactionType>
        {
            ReportEfsTransactionType.ProcessingResultNotice,
            ReportEfsTransactionType.ReceiptNonDeliveryNotice,
            ReportEfsTransactionType.NotificationNotice,
            ErrorPackageTransactionType.ErrorNotification
        };

        /// <inheritdoc />
        protected override DocFlowType ErrorDocFlowType => PfrDocFlowType.ErrorPackageHandling;

        /// <inheritdoc />
        protected override DepartmentType DepartmentType => DepartmentType.Pfr;

        /// <inheritdoc />
        protected override bool IsDisabledTransaction(TransactionType transaction)
        {
            // Returns true only for the four types in the set; every other transaction type counts
            // as enabled.
            return _disabledTransactions.Contains(transaction);
        }
    }
}
