using System;
using System.IO;
using Config;
using Config.Interfaces;
using Config.Parts;
using Db.Firebird.Contexts;
using Db.Firebird.Di;
using Microsoft.Extensions.DependencyInjection;

namespace WebModule.Tests
{
    /// <summary>
    /// The web module's two databases under fresh file names (so fresh PostgreSQL databases through the Firebird
    /// stand-in), registered by 006's AddMainDb/AddPoAdb and the repositories as 110's Di.AddRepos registers them;
    /// Dispose drops both databases.
    /// </summary>
    internal sealed class TestDatabases : IDisposable
    {
        public TestDatabases(Action<IServiceCollection> repos, Action<WebAppConfig> configure = null)
        {
            var name = Guid.NewGuid().ToString("N");
            var config = new WebAppConfig
            {
                MainRefDbSettings = Settings("Main" + name + ".fdb"),
                DoverDbSettings = Settings("dover" + name + ".fdb")
            };
            configure?.Invoke(config);
            Provider = Services.Build(s =>
            {
                s.AddSingleton<IWebAppConfig>(config).AddMainDb().AddPoAdb();
                repos(s);
            });
            Scope = Provider.CreateScope();
        }

        public ServiceProvider Provider { get; }

        public IServiceScope Scope { get; }

        public T Get<T>() => Scope.ServiceProvider.GetRequiredService<T>();

        public void Dispose()
        {
            Scope.Dispose();
            using (var scope = Provider.CreateScope())
            {
                scope.ServiceProvider.GetRequiredService<MainDbContext>().Database.EnsureDeleted();
                scope.ServiceProvider.GetRequiredService<PoAContext>().Database.EnsureDeleted();
            }
            Provider.Dispose();
        }

        private static DbSettings Settings(string file) => new()
        {
            UserId = "sysdba",
            Password = "masterkey",
            Role = "RDB$ADMIN",
            ClientLib = "fbclient.dll",
            Charset = "UTF8",
            ConnectionLifeTime = 60,
            DataBaseName = Path.Combine(Path.GetTempPath(), "Db", file)
        };
    }
}
