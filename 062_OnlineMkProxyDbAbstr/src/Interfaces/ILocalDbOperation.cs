/*
 * Groups the local database's repositories for cached check results, version history and
 * authorization data behind one entry point, with InitDataBase to prepare the database.
 */
using OnlineMkProxy.Db.Abstr.Entries;

namespace OnlineMkProxy.Db.Abstr.Interfaces
{
    public interface ILocalDbOperation
    {
        public void InitDataBase();

        /// <summary>
        /// Операции с историей проверок
        /// </summary>
        public IOnMkResultCacheRepo OnlineMkResultCacheOperation { get; }
        
        public IVersionHistoryRepo VersionHistoryOperation { get; }
        
        public IOnlineMkAuthRepo OnlineMkAuthOperation { get; }
    }
}
