/*
 * Reads box records, and each query projects only the columns it needs. A box's login is its Email
 * column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.MainDb.Repo.Common;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.Common
{
    /// <summary>
    /// Ящики; логин ящика - его Email
    /// </summary>
    public class BoxesRepo<TContext> : RepositoryBase<TContext, Boxes>, IBoxesRepo where TContext : DbContext
    {
        public BoxesRepo(TContext context) : base(context)
        {
        }

        /// <summary>
        /// Returns false both for a non-representative box and for an unknown box name.
        /// </summary>
        public Task<bool> IsRepresentative(string boxName) => DbSet.AnyAsync(q => q.Id == boxName && q.Representative);

        /// <summary>
        /// The two columns are loaded first and then turned into tuples in memory.
        /// </summary>
        public async Task<List<Tuple<string, string>>> LoadAllLoginAndPassword() =>
            (await DbSet.Select(q => new { q.Email, q.Password }).ToListAsync()).Select(q => Tuple.Create(q.Email, q.Password)).ToList();

        public async Task<(string Login, string Password)> LoadLoginAndPassword(string boxName)
        {
            var box = await DbSet.Where(q => q.Id == boxName).Select(q => new { q.Email, q.Password }).FirstOrDefaultAsync();
            // A missing box yields (null, null) rather than an exception.
            return (box?.Email, box?.Password);
        }

        public Task<List<string>> SelectAllBoxNamesByInnAndKpp(string inn, string kpp) =>
            DbSet.Where(q => q.Inn == inn && q.Kpp == kpp).Select(q => q.Id).ToListAsync();

        /// <summary>
        /// Resolves to null when no box has this INN.
        /// </summary>
        public Task<string> SelectFirstWhereInn(string inn) => DbSet.Where(q => q.Inn == inn).Select(q => q.Id).FirstOrDefaultAsync();

        public List<(string box, string inn)> SelectInnWithBoxName() =>
            DbSet.Select(q => new { q.Id, q.Inn }).AsEnumerable().Select(q => (q.Id, q.Inn)).ToList();
    }
}
