/*
 * Binds the RpnDocFlow and RpnTransInfo pair to the shared TransactionsRepo over any EF Core
 * context and adds nothing else.
 */
using Db.Common.Repo.MainDb.Base;
using Db.Interfaces.Entities.MainDb.DocFlows.Rpn;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.Rpn
{
    public class RpnTransactionsRepo<TContext> : TransactionsRepo<TContext, RpnDocFlow, RpnTransInfo> where TContext : DbContext
    {
        public RpnTransactionsRepo(TContext context) : base(context)
        {
        }
    }
}
