/*
 * Keeps call counters for API routes in the statistics database, one row per combination of API
 * type, route, HTTP status and result code.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using OnlineMkProxy.Db.Abstr.Entries.Statistik;
using OnlineMkProxy.Db.Abstr.Interfaces.StatRepo;
using OnlineMkProxy.Db.SqlLite.DbContexts;
using OnlineMkProxy.Db.SqlLite.Repo.Base;

namespace OnlineMkProxy.Db.SqlLite.Repo.Stat
{
    public class ApiCollsHistoryRepo : RepositoryBase<StatistikDbContext, ApiCallsStatus>, IApiCollsHistoryRepo
    {
        public ApiCollsHistoryRepo(StatistikDbContext context)
            : base(context)
        {
        }
        /// <summary>
        /// Добавить новый счетчик статистики вызовов api.
        /// Либо наращивает счетчик уже существующего идентичного вызова.
        /// </summary>
        /// <param name="apiType"> Тип Api (внешний или внутренний) </param>
        /// <param name="apiPathConst">Путь обработчика запроса</param>
        /// <param name="httpStatusCode">Статус ответа http</param>
        /// <param name="apiResultCode">Код ответа api</param>
        public async Task AddOrAppendHistoryOfCollInf(string apiType,
            string apiPathConst,
            int httpStatusCode,
            int apiResultCode)
        {
            // These four fields together act as the identity of a counter; the generated GUID key
            // plays no part in the lookup.
            var oldHistoryNote = DbSet.FirstOrDefault(q => q.ApiPartType == apiType
                                                           && q.ApiRoute == apiPathConst
                                                           && q.HttpStatusCode == httpStatusCode
                                                           && q.ApiResultCode == apiResultCode);

            if (oldHistoryNote == null)
            {
                // The first occurrence of a combination, for example ("external", "/check", 200,
                // 0), creates a row with count 1.
                await Insert(new ApiCallsStatus()
                {
                    ApiPartType = apiType,
                    ApiResultCode = apiResultCode,
                    ApiRoute = apiPathConst,
                    CountOfSameResult = 1,
                    HttpStatusCode = httpStatusCode,
                    IdOfCollStatus = Guid.NewGuid().ToString()
                });
            }
            else
            {
                // A repeat of the same combination raises the stored count, so a second identical
                // call leaves it at 2.
                oldHistoryNote.CountOfSameResult++;
                await Update(oldHistoryNote);
            }
        }
        
    }
}
