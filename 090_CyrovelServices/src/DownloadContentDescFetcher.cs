/*
 * Cyrovel binding of the shared download content description fetcher, using Cyrovel transactions.
 */
using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;
using Db.Interfaces.MainDb.Base;
using Services.Shared;

namespace Cyrovel.Services
{
    /// <summary>
    /// Cyrovel binding of DownloadContentDescFetcherBase; adds no behaviour.
    /// </summary>
    public class DownloadContentDescFetcher : DownloadContentDescFetcherBase<CyrovelDocFlow, CyrovelTransInfo>
    {
        /// <summary>
        /// The transactions repository is the only dependency, and it is passed straight to the
        /// base.
        /// </summary>
        public DownloadContentDescFetcher(ITransactionsRepo<CyrovelDocFlow, CyrovelTransInfo> transactionsRepo) : base(transactionsRepo)
        {
        }
    }
}
