// Stand-in for the options builder of the EF Core Firebird provider (package FirebirdSql.EntityFrameworkCore.Firebird):
// the options that UseFirebird's callers set, over the Npgsql provider's own builder.
using Npgsql.EntityFrameworkCore.PostgreSQL.Infrastructure;

namespace FirebirdSql.EntityFrameworkCore.Firebird.Infrastructure
{
    public class FirebirdDbContextOptionsBuilder
    {
        public FirebirdDbContextOptionsBuilder(NpgsqlDbContextOptionsBuilder npgsql)
        {
            Npgsql = npgsql;
        }

        public NpgsqlDbContextOptionsBuilder Npgsql { get; }

        /// <summary>
        /// Firebird casts untyped parameters to a declared type; PostgreSQL gets every parameter typed from Npgsql,
        /// so either choice leaves the SQL as it is.
        /// </summary>
        public FirebirdDbContextOptionsBuilder WithExplicitParameterTypes(bool explicitParameterTypes = true) => this;

        /// <summary>
        /// Firebird casts string literals to VARCHAR of their length; PostgreSQL types a literal itself, so either
        /// choice leaves the SQL as it is.
        /// </summary>
        public FirebirdDbContextOptionsBuilder WithExplicitStringLiteralTypes(bool explicitStringLiteralTypes = true) => this;
    }
}
