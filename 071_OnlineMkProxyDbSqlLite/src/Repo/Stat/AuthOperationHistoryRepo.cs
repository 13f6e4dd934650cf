/*
 * Counts authorization outcomes in the statistics database, keeping one row per operation type,
 * success flag and result code.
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
    public class AuthOperationHistoryRepo : RepositoryBase<StatistikDbContext, AuthOperationHistory>, IAuthOperationHistoryRepo
    {
        public AuthOperationHistoryRepo(StatistikDbContext context)
            : base(context)
        {
        }
        /// <summary>
        /// Добавит запись об операции авторизации F&amp;C
        /// (Либо наращивает счетчик уже существующей.)
        /// </summary>
        /// <param name="authOperationType"> Тип операции авторизации</param>
        /// <param name="status"> Результат</param>
        /// <param name="apiResultCode"> Код результата </param>
        public async Task AppendHistoryOfAuthOperation(string authOperationType, bool status, int apiResultCode)
        {
            // Because all three fields must match, a success and a failure of the same operation
            // type are counted in separate rows, and so are different result codes.
            var authByApiType = DbSet.FirstOrDefault(q => q.AuthOperationType == authOperationType && q.IsOperationSuccess == status && q.ApiResultCode == apiResultCode);
            if (authByApiType == null)
            {
                // A new combination starts at 1 and gets a fresh GUID key, which is never used for
                // lookup.
                await Insert(new AuthOperationHistory()
                {
                    ApiResultCode = apiResultCode,
                    AuthOperationType = authOperationType,
                    CountOfSameResult = 1,
                    IdAuthOperationHistory = Guid.NewGuid().ToString(),
                    IsOperationSuccess = status
                });
            }
            else
            {
                // An existing combination is incremented in memory and written back through the
                // base Update.
                authByApiType.CountOfSameResult++;
                await Update(authByApiType);
            }
        }
        
    }
}
