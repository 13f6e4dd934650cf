// Stand-in for FbProviderServices of the EF6 Firebird provider (package EntityFramework.Firebird), which is not served.
// The entityFramework section of the application's config file names this type for FirebirdClient's invariant name.
using System;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Infrastructure;
using FirebirdSql.Data.FirebirdClient;

namespace EntityFramework.Firebird
{
    public sealed class FbProviderServices : DbProviderServices
    {
        public const string ProviderInvariantName = "FirebirdSql.Data.FirebirdClient";

        public static readonly FbProviderServices Instance = new FbProviderServices();

        private FbProviderServices()
        {
        }

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            return CreateCommandDefinition(FbSqlGenerator.Generate(commandTree));
        }

        protected override string GetDbProviderManifestToken(DbConnection connection)
        {
            return FbProviderManifest.Token;
        }

        protected override DbProviderManifest GetDbProviderManifest(string manifestToken)
        {
            return new FbProviderManifest();
        }

        /// <summary>
        /// The invariant name of FirebirdClient's factory and the factory of that name: .NET reads no DbProviderFactories
        /// section from the config file, so the provider answers both itself.
        /// </summary>
        public override object GetService(Type type, object key)
        {
            if (type == typeof(IProviderInvariantName) && key is FirebirdClientFactory)
            {
                return new InvariantName();
            }

            if (type == typeof(DbProviderFactory) && ProviderInvariantName.Equals(key))
            {
                return FirebirdClientFactory.Instance;
            }

            return base.GetService(type, key);
        }

        private sealed class InvariantName : IProviderInvariantName
        {
            public string Name => ProviderInvariantName;
        }
    }
}
