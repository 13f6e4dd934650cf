/*
 * Generic EF Core repository that the statistics repositories here derive from, wrapping one DbSet
 * of a context that several repositories can share. List queries run asynchronously without
 * tracking, so the entities they return are detached. Update and UpdateRange reattach such
 * entities and mark them Modified. Each write saves the whole context, so a change left pending by
 * another repository on the same context is committed as well. InsertRange called with saveChanges
 * false is the one write that does not save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using OnlineMkProxy.Db.Abstr.Interfaces.Base;

namespace OnlineMkProxy.Db.SqlLite.Repo.Base
{
	/// <summary>
	/// Методы, которые могут использоваться в приложениях, ОБЯЗАТЕЛЬНО должны быть объявлены 
	/// ЗДЕСЬ, а все остальные вещи, которые в репе юзается, должны быть private
	/// </summary>
	/// <typeparam name="TEntity"></typeparam>
	public abstract class RepositoryBase<TContext, TEntity> : IRepositoryBase<TEntity>
		where TContext : DbContext
		where TEntity : class
	{
		/// <summary>
		/// The same set that _context.Set&lt;TEntity&gt;() returns, captured once so derived
		/// classes can query it directly.
		/// </summary>
		protected DbSet<TEntity> DbSet { get; }
		private readonly TContext _context;


		protected RepositoryBase(TContext context)
		{
			_context = context;
			DbSet = context.Set<TEntity>();
		}

		/// <summary>
		/// Saves synchronously before returning, unlike the async writes further down.
		/// </summary>
		public void Delete(TEntity entity)
		{
			_context.Set<TEntity>().Remove(entity);
			_context.SaveChanges();
		}

		public void DeleteRange(ICollection<TEntity> entities)
		{
			_context.Set<TEntity>().RemoveRange(entities);
			_context.SaveChanges();
		}

		public Task<int> Count()
		{
			return _context.Set<TEntity>().CountAsync();
		}

		public virtual Task<List<TEntity>> GetAll()
		{
			return _context.Set<TEntity>()
				.AsNoTracking()
				.ToListAsync();
		}

		public Task<List<TEntity>> FindAllByWhere(Expression<Func<TEntity, bool>> match)
		{
			return _context.Set<TEntity>()
				.Where(match)
				.AsNoTracking()
				.ToListAsync();
		}

		public Task<List<TEntity>> FindAllByWhereOrderedAscending(Expression<Func<TEntity, bool>> match,
			Expression<Func<TEntity, object>> orderBy)
		{
			return _context.Set<TEntity>()
				.Where(match)
				.OrderBy(orderBy)
				.AsNoTracking()
				.ToListAsync();
		}

		public Task<List<TEntity>> FindAllByWhereOrderedDescending(Expression<Func<TEntity, bool>> match,
			Expression<Func<TEntity, object>> orderBy)
		{
			return _context.Set<TEntity>()
				.Where(match)
				.OrderByDescending(orderBy)
				.AsNoTracking()
				.ToListAsync();
		}

		public Task<bool> Any(Expression<Func<TEntity, bool>> match)
		{
			return _context.Set<TEntity>().AnyAsync(match);
		}

		/// <summary>
		/// Returns null when no row matches; unlike the list queries, the entity it returns is
		/// tracked by the context.
		/// </summary>
		public virtual Task<TEntity> GetFirstWhere(Expression<Func<TEntity, bool>> match)
		{
			return _context.Set<TEntity>().FirstOrDefaultAsync(match);
		}

		/// <summary>
		/// Marking the entry Modified flags every property, so the update writes all columns, not
		/// only the changed ones; a detached entity, such as one returned by GetAll, is attached
		/// first.
		/// </summary>
		public virtual async Task<TEntity> Update(TEntity entityToUpdate)
		{
			if (_context.Entry(entityToUpdate).State == EntityState.Detached) 
				DbSet.Attach(entityToUpdate);
			_context.Entry(entityToUpdate).State = EntityState.Modified;

			await _context.SaveChangesAsync();

			return entityToUpdate;
		}

		public virtual async Task<IList<TEntity>> UpdateRange(IList<TEntity> entities)
		{
			var entitiesForAttach = new List<TEntity>();
			foreach (var entity in (IEnumerable<TEntity>) entities)
			{
				if (_context.Entry(entity).State == EntityState.Detached)
					entitiesForAttach.Add(entity);
				_context.Entry(entity).State = EntityState.Modified;
			}

			foreach (var entity in entitiesForAttach)
				DbSet.Attach(entity);

			await _context.SaveChangesAsync();

			return entities;
		}

		public virtual async Task<TEntity> Insert(TEntity entity)
		{
			_context.Set<TEntity>().Add(entity);
			await _context.SaveChangesAsync();

			return entity;
		}

		/// <summary>
		/// With saveChanges false, the entities stay in the Added state until a later save on the
		/// same context, for example the next Insert by any repository that shares it.
		/// </summary>
		public virtual async Task<IList<TEntity>> InsertRange(IList<TEntity> entities, bool saveChanges = true)
		{
			_context.Set<TEntity>().AddRange(entities);
			if (saveChanges)
				await _context.SaveChangesAsync();

			return entities;
		}
	}
}
