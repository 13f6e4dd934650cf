/*
 * Repository for cached check results over the cache context; all of its behaviour comes from the
 * generic RepositoryBase.
 */
using OnlineMkProxy.Db.Abstr.Entries;
using OnlineMkProxy.Db.Abstr.Interfaces;
using OnlineMkProxy.Db.SqlLite.DbContexts;
using OnlineMkProxy.Db.SqlLite.Repo.Base;

namespace OnlineMkProxy.Db.SqlLite.Repo
{
    public class OnMkResultCacheRepo : RepositoryBase<LocalCacheDbContext, OnlineMkResultCache>, IOnMkResultCacheRepo
    {
        public OnMkResultCacheRepo(LocalCacheDbContext context) : base(context)
        {
        }
    }
}
