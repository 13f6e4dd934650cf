using Db.Interfaces.Entities.MainDb.DocFlows.SocFund;
using Db.Interfaces.MainDb.Base;
using Services.Shared;
using ZalneTro.Abstractions;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Departments;
using ZalneTro.Departments.PFR.DocFlow;

namespace SocFund.Services
{
    /// <summary>
    /// Сервис получения списка файлов для скачивания
    /// </summary>
    public class DownloadContentDescFetcher : DownloadContentDescFetcherBase<
        SocFundDocFlow, SocFundTransInfo> 
    {
        #region Constructor
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="transactionsRepo">Репозиторий транзакций</param>
        public DownloadContentDescFetcher(ITransactionsRepo<SocFundDocFlow, SocFundTransInfo> transactionsRepo)
            : base(transactionsRepo)
        {
        }

        #endregion
    }
}
