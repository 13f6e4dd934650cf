/*
 * Registers this library's database services as singletons, so the application shares one
 * LocalDbOperation and one StatistikCommonRepo for its whole lifetime; the collection is returned
 * so further registrations can be chained.
 */
using Microsoft.Extensions.DependencyInjection;
using OnlineMkProxy.Db.Abstr.Interfaces;
using OnlineMkProxy.Db.Abstr.Interfaces.StatRepo;
using OnlineMkProxy.Db.SqlLite.Repo;
using OnlineMkProxy.Db.SqlLite.Repo.Stat;

namespace OnlineMkProxy.Db.SqlLite.Di
{
	public static class RegDep
	{
		public static IServiceCollection AddDbOperation(this IServiceCollection serviceCollection)
		{
			return serviceCollection.AddSingleton<ILocalDbOperation, LocalDbOperation>()
				.AddSingleton<IStatistikCommonRepo, StatistikCommonRepo>();
		}
	}
}
