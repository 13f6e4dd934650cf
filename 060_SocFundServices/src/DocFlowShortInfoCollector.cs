/*
 * Specializes the shared short-info builder for social fund document flows. The overrides supply
 * the values the base class reads: the Pfr department, the error-package document flow type, the
 * social fund group set, the department name "Соцфонд" and a switch that leaves the department
 * code out. AddDerivedInfo then adds the one field this department contributes beyond the base
 * result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Db.Interfaces.Common;
using EdoHandler.Regulations.Enums.Departments.SocFund;
using Db.Interfaces.Entities.MainDb.DocFlows.SocFund;
using Db.Interfaces.MainDb.Base;
using Microsoft.Extensions.Logging;
using Services.Shared;
using Services.Shared.Interfaces;
using SocFund.Services.Models;
using ZalneTro.Abstractions;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Departments;
using ZalneTro.Departments.PFR.DocFlow;
using Common.ProgressEdo.Interfaces;
using DepartmentType = ZalneTro.Departments.DepartmentType;
using DocFlowType = ZalneTro.Departments.PFR.DocFlow.DocFlowType;

namespace SocFund.Services
{
    /// <summary>
    /// Сервис формирования краткой информации об документопотоке
    /// </summary>
    public class DocFlowShortInfoCollector : DocFlowShortInfoCollectorBase<
        SocFundDocFlow,
        SocFundTransInfo,
        SocFundGroups,
        SocFundDocFlowShortInfo>
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="logger">Логгер</param>
        /// <param name="messagePreparer">Сервис подготовки сообщений</param>
        /// <param name="transactionsRepo">Репозиторий транзакций</param>
        /// <param name="docFlowsRepo">Репозиторий документопотоков</param>
        public DocFlowShortInfoCollector(ILogger<DocFlowShortInfoCollector> logger,
            IMessagePreparer messagePreparer,
            ITransactionsRepo<SocFundDocFlow, SocFundTransInfo> transactionsRepo,
            IDocFlowsRepo<SocFundDocFlow> docFlowsRepo,
            ITransactionOrderFactory transactionOrderFactory, IProgressFactory progressFactory) 
            : base(logger, messagePreparer, transactionsRepo, docFlowsRepo, transactionOrderFactory, progressFactory)
        {
        }

        /// <inheritdoc />
        protected override DepartmentType DepartmentType => DepartmentType.Pfr;

        /// <inheritdoc />
        protected override DocFlowType ErrorDocFlowType => DocFlowType.ErrorPackageHandling;

        /// <inheritdoc />
        protected override List<SocFundGroups> GetGroupsItems()
        {
            // The group list comes from BaseEnum.GetAllItems for SocFundGroups rather than a
            // hand-written list, so it follows whatever that enumeration holds.
            return BaseEnum<SocFundGroups, int>.GetAllItems();
        }

        /// <inheritdoc />
        protected override string DepartmentName => "Соцфонд";

        /// <inheritdoc />
        protected override bool IncludeDepartmentCode => false;

        /// <inheritdoc />
        protected override async Task AddDerivedInfo(SocFundDocFlow docFlow, SocFundDocFlowShortInfo resObject)
        {
            // Copies the Rns from the entity onto the result. The method contains no await, so it
            // completes synchronously.
            resObject.Rns = docFlow.Rns;
        }
    }
}
