/*
 * Binds TransactionsRepo to FssDocFlow and FssTransInfo, so it works over fss_transactions rows
 * and adds no members.
 */
using Db.Common.Repo.MainDb.Base;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.Fss
{
    public class FssTransactionsRepo<TContext> : TransactionsRepo<TContext, FssDocFlow, FssTransInfo> where TContext : DbContext
    {
        public FssTransactionsRepo(TContext context) : base(context)
        {
        }
    }
}
