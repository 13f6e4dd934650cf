/*
 * Binds the generic download-description fetcher to the RPN transactions repository without adding
 * behaviour.
 */
using Db.Interfaces.Entities.MainDb.DocFlows.Rpn;
using Db.Interfaces.MainDb.Base;
using Services.Shared;

namespace Rpn.Services
{
    public class DownloadContentDescFetcher : DownloadContentDescFetcherBase<RpnDocFlow, RpnTransInfo>
    {
        public DownloadContentDescFetcher(ITransactionsRepo<RpnDocFlow, RpnTransInfo> transactionsRepo)
            : base(transactionsRepo)
        {
        }
    }
}
