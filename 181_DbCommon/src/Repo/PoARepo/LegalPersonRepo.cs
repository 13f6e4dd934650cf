/*
 * Reads organisations by id or by a text search. The search runs the SearchLegalPerson template
 * through FromSqlRaw, so the rows map straight to LegalPerson.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Db.Interfaces.Entities.DoverDb;
using Db.Interfaces.PoADb;
using Db.Interfaces.PoADb.Repo;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.PoARepo
{
    public class LegalPersonRepo<TContext> : RepositoryBase<TContext, LegalPerson>, ILegalPersonRepo where TContext : DbContext
    {
        /// <summary>
        /// Template with one placeholder; the search "Ab'c" fills it as "%ab''c%", and null or
        /// empty text fills it as "%%".
        /// </summary>
        private readonly IPoARawQuery _rawQuery;

        public LegalPersonRepo(TContext context, IPoARawQuery rawQuery) : base(context)
        {
            _rawQuery = rawQuery;
        }

        /// <summary>
        /// FirstOrDefaultAsync gives null when no organisation has this id.
        /// </summary>
        public Task<LegalPerson> GetFirstWhereId(string id) => DbSet.FirstOrDefaultAsync(q => q.Id == id);

        /// <summary>
        /// Организации, у которых ИНН, КПП или наименование содержит текст; без текста - все
        /// </summary>
        public Task<List<LegalPerson>> SelectLegPerson(string searchText) =>
            DbSet.FromSqlRaw(string.Format(_rawQuery.SearchLegalPerson, "%" + RawSql.SearchText(searchText) + "%")).ToListAsync();
    }
}
