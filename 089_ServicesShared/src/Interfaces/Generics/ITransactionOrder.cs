using Db.Interfaces.Entities.MainDb.DocFlows;

namespace Services.Shared.Interfaces.Generics
{
    /// <summary>
    /// Порядок отображения транзакций документооборотов отдела
    /// </summary>
    public interface ITransactionOrder<TDocFlow> : ITransactionOrder where TDocFlow : DocFlowBase
    {
    }
}
