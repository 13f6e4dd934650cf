using System.Threading.Tasks;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Services.Shared.Models;

namespace Services.Shared.Interfaces.Generics
{
    /// <summary>
    /// Предварительная загрузка контента транзакций документооборота отдела
    /// </summary>
    public interface IContentPreFetcher<TDocFlow> : IContentPreFetcher where TDocFlow : DocFlowBase
    {
        Task<(string FileName, string MessageId)> LoadFileNameAndMessageId(long transactionId, string idIntoContainer);

        Task<ContentFetchResult> ContentOnly(long transactionId, string idIntoContainer);

        Task<ContentFetchResult> ContentWithSign(long transactionId, string idIntoContainer);

        Task<ContentFetchResult> LoadVisualization(long transactionId, string idIntoContainer);

        Task<ContentFetchResult> LoadPackageDescVisualization(long docFlowId);

        Task<ContentFetchResult> LoadTransWithSignZipInfo(long transId);

        Task<ContentFetchResult> LoadTransactionMainDocument(long transId);
    }
}
