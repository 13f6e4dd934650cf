/*
 * Appends one history row per completed operation, with no deduplication. Each row records the
 * operation type, the source of the validation result, the caller's check id and the duration.
 */
using System;
using System.Threading.Tasks;
using OnlineMkProxy.Db.Abstr.Entries.Statistik;
using OnlineMkProxy.Db.Abstr.Interfaces.StatRepo;
using OnlineMkProxy.Db.SqlLite.DbContexts;
using OnlineMkProxy.Db.SqlLite.Repo.Base;

namespace OnlineMkProxy.Db.SqlLite.Repo.Stat
{
	public class FcOperationHistoryRepo : RepositoryBase<StatistikDbContext, FcOperationResultHistory>,
		IFcOperationHistoryRepo
	{
		public FcOperationHistoryRepo(StatistikDbContext context) : base(context)
		{
		}

		public async Task AddNewFcOperationResult(TimeSpan timeOfFcOperation, string operationType, string validResultSrc,
			Guid idOfCheck)
		{
			// The duration is stored twice: as whole milliseconds, where the cast drops the
			// fraction (1500.9 ms becomes 1500), and as TimeSpan text. The date is local time, not
			// UTC.
			await Insert(new FcOperationResultHistory()
			{
				FcOperationType = operationType,
				IdOfOnlineResult = idOfCheck.ToString(),
				IdOfSuccessOperation = Guid.NewGuid().ToString(),
				TimeOfOperate = (int) timeOfFcOperation.TotalMilliseconds,
				ValidateResultSrc = validResultSrc,
				TimeOfOperateString = timeOfFcOperation.ToString(),
				DateOfOperation = DateTime.Now
			});
		}
	}
}
