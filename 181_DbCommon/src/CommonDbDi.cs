using System.Linq;
using Db.Common.DbProvider;
using Db.Interfaces.DbProvider;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

namespace Db.Common
{
    public static class CommonDbDi
    {
        /// <summary>
        /// Общие для всех БД сервисы. Проверка подключения берёт контексты, зарегистрированные в коллекции к моменту,
        /// когда её впервые запросят, в том числе добавленные после этого вызова.
        /// </summary>
        public static IServiceCollection AppendCommonDbService(this IServiceCollection serviceCollection) =>
            serviceCollection.AddSingleton<IDbSettings>(provider => new DbConnectionSettings(provider,
                serviceCollection.Select(q => q.ServiceType).Where(q => typeof(DbContext).IsAssignableFrom(q)).Distinct().ToList()));
    }
}
