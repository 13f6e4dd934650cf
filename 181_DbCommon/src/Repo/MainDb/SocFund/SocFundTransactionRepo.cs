/*
 * Binds the SocFundDocFlow and SocFundTransInfo pair to the shared TransactionsRepo over any EF
 * Core context and adds nothing else.
 */
using Db.Common.Repo.MainDb.Base;
using Db.Interfaces.Entities.MainDb.DocFlows.SocFund;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.SocFund
{
    public class SocFundTransactionRepo<TContext> : TransactionsRepo<TContext, SocFundDocFlow, SocFundTransInfo> where TContext : DbContext
    {
        public SocFundTransactionRepo(TContext context) : base(context)
        {
        }
    }
}
