/*
 * Counts how often the cache was switched on or off for each reason field. It keeps one row per
 * pair of enabled flag and reason, and increments that row's counter when the same pair comes in
 * again.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using OnlineMkProxy.Db.Abstr.Entries.Statistik;
using OnlineMkProxy.Db.Abstr.Interfaces.StatRepo;
using OnlineMkProxy.Db.SqlLite.DbContexts;
using OnlineMkProxy.Db.SqlLite.Repo.Base;

namespace OnlineMkProxy.Db.SqlLite.Repo.Stat
{
	public class CacheSetHistoryRepo : RepositoryBase<StatistikDbContext, CacheSetHistory>, ICacheSetHistoryRepo
	{
		public CacheSetHistoryRepo(StatistikDbContext context) : base(context)
		{
		}

		public async Task AddNewCacheUsingHistory(bool isCacheUsing, string filedOfNonCache = null)
		{
			// This lookup is synchronous and tracked. For example, a first call with (false, "X")
			// inserts a row with count 1, and a second identical call finds that row and raises
			// the count to 2.
			var cacheSetHistoryInDb = DbSet.FirstOrDefault(q => q.IsCacheEnable == isCacheUsing
			                                                    && q.FieldThatReason == filedOfNonCache);

			if (cacheSetHistoryInDb == null)
			{
				await Insert(new CacheSetHistory()
				{
					IsCacheEnable = isCacheUsing,
					CountOfSameResult = 1,
					FieldThatReason = filedOfNonCache,
					CacheHistoryId = Guid.NewGuid().ToString()
				});
			}
			else
			{
				cacheSetHistoryInDb.CountOfSameResult++;
				await Update(cacheSetHistoryInDb);
			}
		}
	}
}
