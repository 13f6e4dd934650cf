using Db.Interfaces.Entities.MainDb.DocFlows;
using System.Threading.Tasks;

namespace CommonHandler.Interface.ContentLoader
{
    /// <summary>
    ///     Задача Формирования информации о контенте для отправки клиенту
    /// </summary>
    public interface IDownloadContentDescFetcher<TDocFlow> where TDocFlow : DocFlowBase
    {
        /// <summary>
        ///     Получает содержимое контента из базы данных
        /// </summary>
        /// <param name="transactionId">Идентификатор транзакции</param>
        /// <param name="idInContainer">Id документа в контейнере</param>
        Task<(string Input, string SidInContainer)> GetContentCommonInfo(long transactionId, string idInContainer);
    }
}
