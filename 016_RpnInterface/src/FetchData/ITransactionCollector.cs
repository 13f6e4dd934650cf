using Router.Rpn.Message.Response.Package;
using System.Threading.Tasks;

namespace Rpn.Interface.FetchData
{
    /// <summary>
    /// Интерфейс получения транзакции.
    /// </summary>
    public interface ITransactionCollector
    {
        /// <summary>
        /// Получить всю информацию по транзации.
        /// </summary>
        /// <param name="docFlowId"> Идентификатор документооборота. </param>
        /// <returns> Вся информация по транзации. </returns>
        Task<TransCommonInfo> LoadAllTransaction(long docFlowId);

        /// <summary>
        /// Получить информацию по одной транзации.
        /// </summary>
        /// <param name="docFlowId"> Идентификатор документооборота. </param>
        /// <param name="transactionId"> Идентификатор транзакции. </param>
        /// <returns> Информация по транзации. </returns>
        Task<TransactionShortInfo> LoadOneTransaction(long docFlowId, long transactionId);
    }
}
