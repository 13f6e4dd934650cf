/*
 * Gives a repository over one EF Core table: reads go through the context's set for TEntity, and
 * writes save straight away. Inserts and updates save asynchronously and return the same objects
 * they were given. Deletes call the synchronous SaveChanges. Subclasses reach the shared context
 * through Context and DbSet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Db.Interfaces.Common;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo
{
    /// <summary>
    /// Операции над одной таблицей через EF Core; каждая запись в БД сохраняется сразу.
    /// </summary>
    public class RepositoryBase<TContext, TEntity> : IRepositoryBase<TEntity>
        where TContext : DbContext
        where TEntity : class
    {
        protected RepositoryBase(TContext context)
        {
            Context = context;
        }

        /// <summary>
        /// The context is shared, so a save here also writes any changes that other repositories
        /// left pending on it.
        /// </summary>
        protected TContext Context { get; }

        /// <summary>
        /// This is fetched from the context on each access rather than stored.
        /// </summary>
        public DbSet<TEntity> DbSet => Context.Set<TEntity>();

        /// <summary>
        /// Gives null when no row matches.
        /// </summary>
        public Task<TEntity> GetFirstWhereAsync(Expression<Func<TEntity, bool>> match) => DbSet.FirstOrDefaultAsync(match);

        public Task<List<TEntity>> FindAllByWhereAsync(Expression<Func<TEntity, bool>> match) => DbSet.Where(match).ToListAsync();

        public Task<List<TEntity>> GetAllAsync() => DbSet.ToListAsync();

        public Task<int> Count() => DbSet.CountAsync();

        public Task<int> CountWhere(Expression<Func<TEntity, bool>> match) => DbSet.CountAsync(match);

        /// <summary>
        /// The save fills store-generated keys into the returned instance.
        /// </summary>
        public async Task<TEntity> InsertAsync(TEntity entity)
        {
            await DbSet.AddAsync(entity);
            await Context.SaveChangesAsync();
            return entity;
        }

        /// <summary>
        /// Update marks the entity and every entity reachable from it as modified, so all their
        /// columns are written.
        /// </summary>
        public async Task<TEntity> UpdateAsync(TEntity entity)
        {
            DbSet.Update(entity);
            await Context.SaveChangesAsync();
            return entity;
        }

        public async Task<IList<TEntity>> UpdateRangeAsync(IList<TEntity> entities)
        {
            DbSet.UpdateRange(entities);
            await Context.SaveChangesAsync();
            return entities;
        }

        /// <summary>
        /// Blocks on a synchronous save, unlike the async writes above.
        /// </summary>
        public void Delete(TEntity entity)
        {
            DbSet.Remove(entity);
            Context.SaveChanges();
        }

        public void DeleteRange(ICollection<TEntity> entities)
        {
            DbSet.RemoveRange(entities);
            Context.SaveChanges();
        }
    }
}
