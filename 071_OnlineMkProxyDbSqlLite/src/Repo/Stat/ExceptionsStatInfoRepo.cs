/*
 * Aggregates thrown exceptions in the statistics database. It keeps one row per combination of
 * exception name, message and operation type, each with a throw counter.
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
	public class ExceptionsStatInfoRepo : RepositoryBase<StatistikDbContext, ExceptionsStatInfo>, IExceptionsStatInfoRepo
	{
		public ExceptionsStatInfoRepo(StatistikDbContext context) : base(context)
		{
		}

		public async Task AddNewExceptionInfo(string exceptionName, string exceptionMessage, string operationType)
		{
			// All three fields must match exactly. A different message for the same exception and
			// operation starts a new row with count 1 instead of raising an existing count.
			var exceptionInDb = DbSet.FirstOrDefault(q =>
				q.ExceptionName == exceptionName
				&& q.FcOperationName == operationType
				&& q.ExceptionMessage == exceptionMessage);

			if (exceptionInDb == null)
				await Insert(new ExceptionsStatInfo()
				{
					ExceptionName = exceptionName,
					ExceptionThrowCount = 1,
					FcOperationName = operationType,
					IdExceptionInfo = Guid.NewGuid().ToString(),
					ExceptionMessage = exceptionMessage
				});
			else
			{
				exceptionInDb.ExceptionThrowCount++;
				await Update(exceptionInDb);
			}
		}
	}
}
