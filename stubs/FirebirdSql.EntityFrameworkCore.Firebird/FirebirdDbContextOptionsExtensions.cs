// Stand-in for UseFirebird of the EF Core Firebird provider (package FirebirdSql.EntityFrameworkCore.Firebird), which is
// not served: the context runs on the Npgsql EF Core provider against the PostgreSQL server that TX_PG_CONNECTION names.
using System;
using FirebirdSql.EntityFrameworkCore.Firebird;
using FirebirdSql.EntityFrameworkCore.Firebird.Infrastructure;

namespace Microsoft.EntityFrameworkCore
{
    public static class FirebirdDbContextOptionsExtensions
    {
        /// <summary>
        /// Each database file of the Firebird connection string becomes one PostgreSQL database named after the file;
        /// its schema is made from the context's model when it is first opened.
        /// </summary>
        public static DbContextOptionsBuilder UseFirebird(this DbContextOptionsBuilder optionsBuilder, string connectionString,
            Action<FirebirdDbContextOptionsBuilder> firebirdOptionsAction = null)
        {
            optionsBuilder.UseNpgsql(PostgresDatabase.ConnectionString(connectionString),
                npgsql => firebirdOptionsAction?.Invoke(new FirebirdDbContextOptionsBuilder(npgsql)));
            return optionsBuilder.AddInterceptors(PostgresDatabase.Creator);
        }
    }
}
