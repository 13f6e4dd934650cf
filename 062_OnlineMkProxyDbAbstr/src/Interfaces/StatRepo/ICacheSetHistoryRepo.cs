/*
 * Adds a way to record whether the cache was used; the non-cache field argument defaults to null.
 */
using System.Threading.Tasks;
using OnlineMkProxy.Db.Abstr.Entries.Statistik;
using OnlineMkProxy.Db.Abstr.Interfaces.Base;

namespace OnlineMkProxy.Db.Abstr.Interfaces.StatRepo
{
    public interface ICacheSetHistoryRepo:IRepositoryBase<CacheSetHistory>
    {
        Task AddNewCacheUsingHistory(bool isCacheUsing, string filedOfNonCache = null);
    }
}
