using System.Threading.Tasks;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Services.Shared.Models;

namespace Services.Shared.Interfaces
{
    /// <summary>
    /// Транзакции документооборота для отображения
    /// </summary>
    public interface ITransactionCollector<TDocFlow> where TDocFlow : DocFlowBase
    {
        Task<TransCommonInfo> LoadAllTransaction(long docFlowId);

        Task<TransactionShortInfo> LoadOneTransaction(long docFlowId, long transactionId);
    }
}
