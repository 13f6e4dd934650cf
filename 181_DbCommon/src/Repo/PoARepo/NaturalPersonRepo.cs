/*
 * Reads natural persons by id, by one SNILS or by a list of SNILS values, and searches them with
 * the SearchIndividualPerson template. The search wraps the lowercased, escaped text in % signs
 * and passes it to FromSqlRaw, so the rows map straight to NaturalPerson.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Db.Interfaces.Entities.DoverDb;
using Db.Interfaces.PoADb;
using Db.Interfaces.PoADb.Repo;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.PoARepo
{
    public class NaturalPersonRepo<TContext> : RepositoryBase<TContext, NaturalPerson>, INaturalPersonRepo where TContext : DbContext
    {
        /// <summary>
        /// Template with one placeholder; the text "Ab'c" fills it as "%ab''c%", and null or empty
        /// text fills it as "%%".
        /// </summary>
        private readonly IPoARawQuery _rawQuery;

        public NaturalPersonRepo(TContext context, IPoARawQuery rawQuery) : base(context)
        {
            _rawQuery = rawQuery;
        }

        public Task<NaturalPerson> SelectById(string id) => DbSet.FirstOrDefaultAsync(q => q.Id == id);

        /// <summary>
        /// Returns the first row whose SNILS matches, or null; if several rows share a SNILS, which
        /// one comes first is not fixed.
        /// </summary>
        public Task<NaturalPerson> SelectBySnils(string snils) => DbSet.FirstOrDefaultAsync(q => q.Snils == snils);

        /// <summary>
        /// Contains over the list becomes an IN filter; an empty list gives an empty result.
        /// </summary>
        public Task<List<NaturalPerson>> SelectAllBySnils(List<string> snils) => DbSet.Where(q => snils.Contains(q.Snils)).ToListAsync();

        /// <summary>
        /// Лица, у которых ИНН или ФИО содержит текст; без текста - все
        /// </summary>
        public Task<List<NaturalPerson>> SelectNaturalPerson(string searchText) =>
            DbSet.FromSqlRaw(string.Format(_rawQuery.SearchIndividualPerson, "%" + RawSql.SearchText(searchText) + "%")).ToListAsync();
    }
}
