/*
 * Keeps only the latest set of local login data in the statistics database, identified by a hash
 * of the login list.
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
	public class UserAuthInfoRepo : RepositoryBase<StatistikDbContext, UserAuthInfo>, IUserAuthInfoRepo
	{
		public UserAuthInfoRepo(StatistikDbContext context) : base(context)
		{
		}

		public async Task SaveNewInfoAboutAuthData(string authSuccessLogin, string authLoginListHash,
			string loginList,
			int countOfLogin)
		{
			if (DbSet.Any(q => q.HashOfLogin == authLoginListHash))
				return;

			// When the hash is new, every stored row has a different hash, so this removes them
			// all, with DeleteRange saving synchronously. The insert below then leaves just the
			// new row.
			var usersInfo = await FindAllByWhere(q => q.HashOfLogin != authLoginListHash);
			if (usersInfo != null && usersInfo.Count != 0)
				DeleteRange(usersInfo);


			await Insert(new UserAuthInfo()
			{
				HashOfLogin = authLoginListHash,
				Id = Guid.NewGuid().ToString(),
				LocalAuthLogin = loginList,
				AuthSuccessLogin = authSuccessLogin,
				CountOfLogin = countOfLogin
			});
		}
	}
}
