/*
 * Removes version rows and cached result rows that belong to any version other than the given one.
 */
using OnlineMkProxy.Db.Abstr.Entries;
using OnlineMkProxy.Db.Abstr.Interfaces;
using OnlineMkProxy.Db.SqlLite.DbContexts;
using OnlineMkProxy.Db.SqlLite.Repo.Base;
using System.Linq;
using Helper.Static.Common;

namespace OnlineMkProxy.Db.SqlLite.Repo
{
    public class VersionHistoryRepo : RepositoryBase<LocalCacheDbContext, VersionHistory>, IVersionHistoryRepo
    {
        private readonly LocalCacheDbContext _cacheDbContext;
        public VersionHistoryRepo(LocalCacheDbContext context)
            : base(context)
        {
            _cacheDbContext = context;
        }
        
        /// <summary>
        /// Both removals are committed in one SaveChanges. Everything that differs from
        /// newVersionInfo is deleted, whether older or newer, and the row for newVersionInfo itself
        /// is not created here.
        /// </summary>
        public void DeleteOldVersionCheck(string newVersionInfo)
        {
            _cacheDbContext.Set<VersionHistory>()
                .RemoveRange(_cacheDbContext.Set<VersionHistory>()
                    .Where(q => !q.Version.Equals(newVersionInfo)));
            _cacheDbContext.Set<OnlineMkResultCache>()
                .RemoveRange(_cacheDbContext.Set<OnlineMkResultCache>()
                    .Where(q => !q.VersionInfo.Equals(newVersionInfo)));
            _cacheDbContext.SaveChanges();
        }
    }
}
