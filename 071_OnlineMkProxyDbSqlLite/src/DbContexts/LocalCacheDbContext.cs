/*
 * EF Core context for the local cache SQLite database. The caller supplies the connection string,
 * and the table mapping is delegated to ModelLocalDbCreator's cache-model builder.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using OnlineMkProxy.Db.SqlLite.Support;

namespace OnlineMkProxy.Db.SqlLite.DbContexts
{
	public sealed class LocalCacheDbContext : DbContext
	{
		private readonly string _connectionString;

		public LocalCacheDbContext(string connectionString)
		{
			_connectionString = connectionString;
		}

		protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
		{
			// The string is wrapped in a SqliteConnection object here, and EF Core is given that
			// object rather than the bare string.
			var connection = new SqliteConnection(_connectionString);
			optionsBuilder.UseSqlite(connection);
		}

		protected override void OnModelCreating(ModelBuilder modelBuilder)
		{
			ModelLocalDbCreator.BuildModelForCacheDb(modelBuilder);
		}
	}
}
