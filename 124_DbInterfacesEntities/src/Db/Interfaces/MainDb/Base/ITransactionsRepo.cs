using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.DocFlows;

namespace Db.Interfaces.MainDb.Base
{
    /// <summary>
    /// Транзакции документооборотов направления
    /// </summary>
    public interface ITransactionsRepo<TDocFlow, TTransInfo> : IRepositoryBase<TTransInfo>
        where TDocFlow : DocFlowBase
        where TTransInfo : TransInfoBase<TDocFlow>
    {
    }
}
