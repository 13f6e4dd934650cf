/*
 * Repository for one department's transaction rows with no added members. TDocFlow is passed on to
 * ITransactionsRepo, which Transactions.GetMainDocument extends to read a transaction's main
 * document.
 */
using Db.Interfaces.Entities.MainDb.DocFlows;
using Db.Interfaces.MainDb.Base;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.Base
{
    /// <summary>
    /// Транзакции документооборотов направления
    /// </summary>
    public class TransactionsRepo<TContext, TDocFlow, TTransInfo> : RepositoryBase<TContext, TTransInfo>, ITransactionsRepo<TDocFlow, TTransInfo>
        where TContext : DbContext
        where TDocFlow : DocFlowBase
        where TTransInfo : TransInfoBase<TDocFlow>
    {
        public TransactionsRepo(TContext context) : base(context)
        {
        }
    }
}
