using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace OnlineMkProxy.Db.Abstr.Interfaces.Base
{
    /// <summary>
    /// Interface of base DAO methods for access the database
    /// </summary>
    /// <typeparam name="TEntity">entity object</typeparam>
    public interface IRepositoryBase<TEntity>
        where TEntity : class
    {
        /// <summary>
        /// Возврат первого результата выборки
        /// </summary>
        /// <param name="match"></param>
        /// <returns></returns>
        Task<TEntity> GetFirstWhere(Expression<Func<TEntity, bool>> match);
        /// <summary>
        /// Результат заданной выборки без сортировки
        /// </summary>
        /// <param name="match"></param>
        /// <returns></returns>
        Task<List<TEntity>> FindAllByWhere(Expression<Func<TEntity, bool>> match);

        /// <summary>
        /// Результат заданной выборки с сортировкой по возрастанию
        /// </summary>
        /// <param name="match"></param>
        /// <returns></returns>
        Task<List<TEntity>> FindAllByWhereOrderedAscending(Expression<Func<TEntity, bool>> match, Expression<Func<TEntity, object>> orderBy);

        /// <summary>
        /// Результат заданной выборки с сортировкой по убыванию.
        /// </summary>
        /// <param name="match"></param>
        /// <returns></returns>
        Task<List<TEntity>> FindAllByWhereOrderedDescending(Expression<Func<TEntity, bool>> match, Expression<Func<TEntity, object>> orderBy);
        /// <summary>
        /// Gets all objects from database
        /// </summary>
        /// <returns></returns>
        Task<List<TEntity>> GetAll();
        /// <summary>
        /// Обновление объектов списка
        /// </summary>
        /// <param name="entities"></param>
        /// <returns></returns>
        Task<IList<TEntity>> UpdateRange(IList<TEntity> entities);
        /// <summary>
        /// Updates one entity by entity
        /// </summary>
        /// <param name="entityToUpdate">NewEntity</param>
        /// <returns></returns>
        Task<TEntity> Update(TEntity entityToUpdate);

        /// <summary>
        /// Inserts entity into database
        /// </summary>
        /// <param name="entity">entity</param>
        /// <returns></returns>
        Task<TEntity> Insert(TEntity entity);

        /// <summary>
        /// Добавление списка
        /// </summary>
        /// <param name="entities"></param>
        /// <param name="saveChanges"></param>
        /// <returns></returns>
        Task<IList<TEntity>> InsertRange(IList<TEntity> entities, bool saveChanges = true);

        /// <summary>
        /// Deletes entity
        /// </summary>
        /// <param name="entity">entity</param>
        void Delete(TEntity entity);

        /// <summary>
        /// Removes every entity in the collection. Like Delete, it is synchronous and returns
        /// nothing, while the insert, update and query methods return Task. Callers therefore
        /// cannot await it, and they get no result back to confirm what was removed.
        /// </summary>
        void DeleteRange(ICollection<TEntity> entities);
        /// <summary>
        /// Counts elements
        /// </summary>
        /// <returns>count of elements in database</returns>
        Task<int> Count();
        
        /// <summary>
        /// Check is some found or not
        /// </summary>
        /// <param name="match"></param>
        /// <returns><code>true</code> is object is found.</returns>
        Task<bool> Any(Expression<Func<TEntity, bool>> match);
    }
}
