/*
 * Declares common Entity Framework Core operations on one entity table: exposing the DbSet,
 * querying and counting by expression predicates, inserting, updating single entities or lists,
 * and deleting. The predicates are expression trees, so the provider can translate them to SQL.
 * Delete and DeleteRange are synchronous.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;

namespace Db.Interfaces.Common
{
    /// <summary>
    /// Общие операции репозитория над одной таблицей
    /// </summary>
    public interface IRepositoryBase<TEntity> where TEntity : class
    {
        DbSet<TEntity> DbSet { get; }

        Task<TEntity> GetFirstWhereAsync(Expression<Func<TEntity, bool>> match);

        Task<List<TEntity>> FindAllByWhereAsync(Expression<Func<TEntity, bool>> match);

        Task<List<TEntity>> GetAllAsync();

        Task<int> Count();

        Task<int> CountWhere(Expression<Func<TEntity, bool>> match);

        Task<TEntity> InsertAsync(TEntity entity);

        Task<TEntity> UpdateAsync(TEntity entity);

        Task<IList<TEntity>> UpdateRangeAsync(IList<TEntity> entities);

        void Delete(TEntity entity);

        void DeleteRange(ICollection<TEntity> entities);
    }
}
