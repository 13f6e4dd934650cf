using System.IO;
using System.Threading.Tasks;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Services.Shared.Models;

namespace Services.Shared.Interfaces.Generics
{
    /// <summary>
    /// Получение контента транзакций документооборота отдела
    /// </summary>
    public interface IContentPreparer<TDocFlow> : IContentPreparer where TDocFlow : DocFlowBase
    {
        /// <summary>
        /// Все документы транзакции с подписями в одном zip
        /// </summary>
        Task<Stream> GetAllTransDocWithSignInZip(long transId, string messageId);

        /// <summary>
        /// Основной документ транзакции без подписи
        /// </summary>
        Task<TransactionFileInfo> GetTransactionMainDocument(long transId, string messageId);
    }
}
