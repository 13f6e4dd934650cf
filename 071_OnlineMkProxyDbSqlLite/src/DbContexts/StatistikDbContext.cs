/*
 * EF Core context for one statistics SQLite database, opened from the connection string given to
 * its constructor, with its tables defined by ModelLocalDbCreator's statistics-model builder;
 * StatistikCommonRepo obtains and disposes these instances.
 */
using Microsoft.EntityFrameworkCore;
using OnlineMkProxy.Db.SqlLite.Support;

namespace OnlineMkProxy.Db.SqlLite.DbContexts
{
	public class StatistikDbContext : DbContext
	{
		private readonly string _connectionString;

		public StatistikDbContext(string connectionString)
		{
			_connectionString = connectionString;
		}

		protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
		{
			optionsBuilder.UseSqlite(_connectionString);
		}

		protected override void OnModelCreating(ModelBuilder modelBuilder)
		{
			ModelLocalDbCreator.BuildModelForStatDb(modelBuilder);
		}
	}
}
