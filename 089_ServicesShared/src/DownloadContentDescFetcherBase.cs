/*
 * Turns a transaction id into the message id that holds its container, so a document can be loaded
 * from that container; department subclasses supply the repository for their doc flow type.
 */
using System.Threading.Tasks;
using CommonHandler.Interface.ContentLoader;
using CommonHandler.Interface.Exception;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Db.Interfaces.MainDb.Base;

namespace Services.Shared
{
    /// <summary>
    /// Сообщение, в контейнере которого лежит документ транзакции
    /// </summary>
    public abstract class DownloadContentDescFetcherBase<TDocFlow, TTransInfo> : IDownloadContentDescFetcher<TDocFlow>
        where TDocFlow : DocFlowBase
        where TTransInfo : TransInfoBase<TDocFlow>
    {
        private readonly ITransactionsRepo<TDocFlow, TTransInfo> _transactionsRepo;

        protected DownloadContentDescFetcherBase(ITransactionsRepo<TDocFlow, TTransInfo> transactionsRepo)
        {
            _transactionsRepo = transactionsRepo;
        }

        /// <returns>Id сообщения транзакции и id документа в его контейнере</returns>
        public async Task<(string Input, string SidInContainer)> GetContentCommonInfo(long transactionId, string idInContainer)
        {
            // A missing transaction raises TransactionNotFoundException with its id rather than
            // returning null.
            var transaction = await _transactionsRepo.GetFirstWhereAsync(q => q.Id == transactionId)
                              ?? throw new TransactionNotFoundException(transactionId);
            // Only the message id is looked up; idInContainer is passed back unchanged.
            return (transaction.MessageId, idInContainer);
        }
    }
}
