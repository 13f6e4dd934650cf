/*
 * Writes the descriptive header row of a statistics database: machine id, statistics version,
 * product name and version, and the UTC time at which collection started.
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
	public class CommonStatInfoRepo : RepositoryBase<StatistikDbContext, CommonStatInfo>, ICommonStatInfoRepo
	{
		public CommonStatInfoRepo(StatistikDbContext context) : base(context)
		{
		}

		public async Task InitCommonStatInfo(string machineGuid, string version, string productName,
			string productVersion)
		{
			// The row is written only into an empty table. Repeated calls on the same file
			// therefore keep the first start date, while each newly opened file gets a row of its
			// own.
			if (!DbSet.Any())
				await Insert(new CommonStatInfo()
				{
					MachineId = machineGuid, DateOfStartCollect = DateTime.UtcNow,
					IdCommonStatInfo = Guid.NewGuid().ToString(),
					StatVersion = version, ProductName = productName, ProductVersion = productVersion
				});
		}
	}
}
