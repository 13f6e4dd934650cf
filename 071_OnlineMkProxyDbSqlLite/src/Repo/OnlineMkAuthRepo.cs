/*
 * Stores and looks up login tokens in the cache database, writing through its own handle on the
 * same context the base repository receives. Each write method defined here saves immediately.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using OnlineMkProxy.Db.Abstr.Entries;
using OnlineMkProxy.Db.Abstr.Interfaces;
using OnlineMkProxy.Db.SqlLite.DbContexts;
using OnlineMkProxy.Db.SqlLite.Repo.Base;
using Microsoft.EntityFrameworkCore;

namespace OnlineMkProxy.Db.SqlLite.Repo
{
    public class OnlineMkAuthRepo : RepositoryBase<LocalCacheDbContext, OnlineMkAuthParams>, IOnlineMkAuthRepo
    {
        private const int DayToStoreAuthData = 10;
        private readonly DbSet<OnlineMkAuthParams> _dbSet;
        private readonly LocalCacheDbContext _cacheDbContext;
        
        public OnlineMkAuthRepo(LocalCacheDbContext cacheDbContext) : base(cacheDbContext)
        {
            _cacheDbContext = cacheDbContext;
            _dbSet = cacheDbContext.Set<OnlineMkAuthParams>();
        }

        /// <summary>
        /// Tries the logins in list order, one query each, and returns the first stored row found;
        /// an empty list or no match gives null.
        /// </summary>
        public OnlineMkAuthParams GetActualByOneOfLogin(List<string> loginsList)
        {
            foreach (var login in loginsList)
            {
                var onlineAuthParams = _dbSet.FirstOrDefault(q => q.Login == login);
                if (onlineAuthParams != null) return onlineAuthParams;
            }
            return null;
        }

        public OnlineMkAuthParams GetActualAuthParams()
        {
            // A token counts as usable only if it stays valid at least ten more seconds: at
            // 12:00:00 a token ending at 12:00:05 is skipped. No ordering is applied, so among
            // several valid rows any may come back.
            var checkedDateTime = DateTime.Now.AddSeconds(10);
            return _dbSet.FirstOrDefault(q => q.TimeOfEndTokenLife > checkedDateTime);
        }
        
        public void DeleteOldAuthData()
        {
            // Age is measured from when the data was saved, not from token expiry, so a row saved
            // eleven days ago is removed even if its token is still valid.
            var checkedDateTime = DateTime.Now.AddDays(-10);
            DeleteWithExpression(q => q.TimeOfGetData < checkedDateTime);
        }

        public void DeleteOldAuthData(string login)
        {
            DeleteWithExpression(q => q.Login == login);
        }

        /// <summary>
        /// Adds a row with a fresh GUID key and leaves earlier rows for the same login in place.
        /// </summary>
        public void SaveNewData(string login, string authToken, string refreshToken, DateTime tokenExpireLocalTime)
        {
            _dbSet.Add(new OnlineMkAuthParams()
            {
                AuthToken = authToken,
                Login = login,
                TimeOfGetData = DateTime.Now,
                RefreshToken = refreshToken,
                IdAuthData = Guid.NewGuid().ToString(), 
                TimeOfEndTokenLife = tokenExpireLocalTime
            });
            _cacheDbContext.SaveChanges();
        }
        
        private void DeleteWithExpression(Expression<Func<OnlineMkAuthParams, bool>> deleteWhenExpression)
        {
            _dbSet.RemoveRange(_dbSet.Where(deleteWhenExpression));
            _cacheDbContext.SaveChanges();
        }
    }
}
