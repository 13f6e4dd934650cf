/*
 * Specializes the shared transaction adapter base for SocFund doc flows, reporting the Pfr
 * department and overriding state updates.
 */
using Db.Interfaces.Entities.MainDb.DocFlows.SocFund;
using Db.Interfaces.MainDb.Base;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Departments;
using System;
using System.Threading.Tasks;
using Common.Interfaces.Enums;
using DepartmentType = ZalneTro.Abstractions.Abstract.DepartmentType;

namespace EdoHandler.Regulations.Handlers.DbTransactionAdapter
{
    internal class SocFundDbTransactionAdapter : DbTransactionAdapterBase<SocFundDocFlow, SocFundTransInfo>
    {
        public SocFundDbTransactionAdapter(IDocFlowsRepo<SocFundDocFlow> docFlowsRepo,
            ITransactionsRepo<SocFundDocFlow, SocFundTransInfo> transactionsRepo)
            : base(docFlowsRepo, transactionsRepo)
        {
        }

        /// <summary>
        /// Reports Pfr as the department served by these SocFund entity types.
        /// </summary>
        public override DepartmentType SupportDepartmentType => DepartmentType.Pfr;

        /// <summary>
        /// Loads the transaction by id through the base's repository, sets its state on the loaded
        /// entity and saves it with UpdateAsync.
        /// </summary>
        public override async Task UpdateTransState(long transactionId, DocFlowState state)
        {
            var transaction = await _transactionsRepo.GetFirstWhereAsync(q => q.Id == transactionId);

            transaction.State = state;
            
            await _transactionsRepo.UpdateAsync(transaction);
        }
    }
}
