/*
 * Reads old-format power of attorney entries by id and sorts their ids into valid, expiring and
 * expired lists. Each list method picks an IPoARawQuery template and hands dates to SelectIds.
 * SelectIds formats the dates into the template, appends an optional search clause and an optional
 * order clause, and returns the first column as strings. The "now" used here is the local clock.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Db.Interfaces.Entities.DoverDb;
using Db.Interfaces.PoADb;
using Db.Interfaces.PoADb.Repo;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.PoARepo
{
    /// <summary>
    /// Доверенности старого формата. Даты начала и окончания хранятся текстом в формате IPoARawQuery.PoADateFormat.
    /// </summary>
    public class PowerOfAttorneyRepo<TContext> : RepositoryBase<TContext, PowerOfAttorneyDbEntry>, IPowerOfAttorneyRepo
        where TContext : DbContext
    {
        /// <summary>
        /// Supplies the three list templates, the search and order clauses, and the date format.
        /// </summary>
        private readonly IPoARawQuery _rawQuery;

        public PowerOfAttorneyRepo(TContext context, IPoARawQuery rawQuery) : base(context)
        {
            _rawQuery = rawQuery;
        }

        public Task<PowerOfAttorneyDbEntry> SelectById(string id) => DbSet.FirstOrDefaultAsync(q => q.Id == id);

        /// <summary>
        /// Unknown ids are dropped, and an empty list gives an empty result.
        /// </summary>
        public Task<List<PowerOfAttorneyDbEntry>> SelectByListOfId(List<string> ids) => DbSet.Where(q => ids.Contains(q.Id)).ToListAsync();

        /// <summary>
        /// Действующие: срок не кончается раньше timeAboutWarning, начало наступило
        /// </summary>
        public Task<List<string>> SelectIdNormal(DateTime timeAboutWarning, string searchText = null, bool orderByFinDate = false) =>
            SelectIds(_rawQuery.SelectNormalPoAId, searchText, orderByFinDate, ToDate(timeAboutWarning), ToDate(DateTime.Now));

        /// <summary>
        /// Истекающие: начало наступило, срок кончается после сегодня, но не позже timeAboutWarning
        /// </summary>
        public Task<List<string>> SelectIdOfExpireTimeLater(DateTime timeAboutWarning, string searchText = null, bool orderByFinDate = false) =>
            SelectIds(_rawQuery.SelectAllPoAIdThatExpireDateLater, searchText, orderByFinDate, ToDate(timeAboutWarning), ToDate(DateTime.Now));

        /// <summary>
        /// Недействующие: срок кончился или начало ещё не наступило
        /// </summary>
        public Task<List<string>> SelectIdOfExpired(string searchText = null, bool orderByFinDate = false) =>
            SelectIds(_rawQuery.SelectExpiredPoAId, searchText, orderByFinDate, ToDate(DateTime.Now));

        /// <summary>
        /// The dates fill placeholders in order: the valid and expiring lists pass {0} as the
        /// warning date and {1} as now, while the expired list passes {0} as now.
        /// </summary>
        private Task<List<string>> SelectIds(string query, string searchText, bool orderByFinDate, params object[] dates)
        {
            var sql = string.Format(query, dates);
            // Null or empty text adds no filter; otherwise the SearchByParams clause is appended
            // after a space, with the escaped text as its {0}.
            if (!string.IsNullOrEmpty(searchText))
                sql += " " + string.Format(_rawQuery.SearchByParams, RawSql.SearchText(searchText));
            // The order clause goes last so it follows any search clause already appended.
            if (orderByFinDate)
                sql += " " + _rawQuery.OrderByFinDate;
            return Context.SelectFirstColumn<string>(sql);
        }

        /// <summary>
        /// The invariant culture keeps the date text independent of the machine's regional
        /// settings, so it compares with the stored text.
        /// </summary>
        private string ToDate(DateTime date) => date.ToString(_rawQuery.PoADateFormat, CultureInfo.InvariantCulture);
    }
}
