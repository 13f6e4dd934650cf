/*
 * Closes DownloadContentDescFetcherBase over FssDocFlow and FssTransInfo, so the base class's
 * logic runs against the FSS transactions repository.
 */
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.MainDb.Base;
using Services.Shared;

namespace Fss.Services
{
    /// <summary>
    /// FSS binding of DownloadContentDescFetcherBase; adds no behaviour.
    /// </summary>
    public class DownloadContentDescFetcher : DownloadContentDescFetcherBase<FssDocFlow, FssTransInfo>
    {
        /// <summary>
        /// The repository is handed unchanged to the base constructor, which holds it.
        /// </summary>
        public DownloadContentDescFetcher(ITransactionsRepo<FssDocFlow, FssTransInfo> transactionsRepo) : base(transactionsRepo)
        {
        }
    }
}
