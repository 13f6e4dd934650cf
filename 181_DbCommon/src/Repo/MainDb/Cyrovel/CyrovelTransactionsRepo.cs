/*
 * Binds TransactionsRepo to the cyrovel doc flow and transaction types, which map to
 * cyrovel_transactions; it adds no members.
 */
using Db.Common.Repo.MainDb.Base;
using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.Cyrovel
{
    public class CyrovelTransactionsRepo<TContext> : TransactionsRepo<TContext, CyrovelDocFlow, CyrovelTransInfo> where TContext : DbContext
    {
        public CyrovelTransactionsRepo(TContext context) : base(context)
        {
        }
    }
}
