/*
 * Registers the Firebird data access. AddPoAdb adds the query texts as a singleton plus a scoped
 * PoAContext, and AddMainDb adds the common database services before a scoped MainDbContext.
 */
using Db.Common;
using Db.Firebird.Contexts;
using Db.Firebird.Repo.PoARepo;
using Db.Interfaces.PoADb;
using Microsoft.Extensions.DependencyInjection;

namespace Db.Firebird.Di;

public static class DbDi
{
    public static IServiceCollection AddPoAdb(this IServiceCollection serviceCollection)=> serviceCollection.AddSingleton<IPoARawQuery, PoARawQuery>()
            .AddDbContext<PoAContext>(ServiceLifetime.Scoped);

    public static IServiceCollection AddMainDb(this IServiceCollection serviceCollection)=> 
        serviceCollection.AppendCommonDbService().AddDbContext<MainDbContext>(ServiceLifetime.Scoped);
}
