/*
 * Stores electronic powers of attorney and moves them through their statuses. The status setters
 * change the entity in memory and then call RepositoryBase.UpdateAsync, which marks the whole
 * entity as modified and saves at once, so callers need no separate save. Methods that take an id
 * look the row up with FindAsync and do nothing when it is missing. The two search methods fill
 * IPoARawQuery templates with string.Format, using text that RawSql.SearchText has lowercased with
 * its apostrophes doubled, plus status codes as integers. They then read the first column of the
 * result as Guid ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Interfaces.Enums;
using Db.Interfaces.Entities.DoverDb;
using Db.Interfaces.PoADb;
using Db.Interfaces.PoADb.Repo;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.PoARepo
{
    /// <summary>
    /// Электронные доверенности. Требуют внимания те, что ещё не дошли до ошибки или отправки (статус до ErrorOnProcessing),
    /// ошибочные - от ErrorOnProcessing до Sent.
    /// </summary>
    public class ElectronPoARepo<TContext> : RepositoryBase<TContext, ElectronPoA>, IElectronPoARepo where TContext : DbContext
    {
        /// <summary>
        /// Query templates with string.Format placeholders; the values filled in are escaped text
        /// and integer status codes.
        /// </summary>
        private readonly IPoARawQuery _rawQuery;

        public ElectronPoARepo(TContext context, IPoARawQuery rawQuery) : base(context)
        {
            _rawQuery = rawQuery;
        }

        /// <summary>
        /// Запоминает id документа и цепочки пакетов, полученные при импорте в онлайн-сервис
        /// </summary>
        public async Task AppendDateAboutOnline(Guid id, Guid idOs, Guid packageChainId)
        {
            // FindAsync first looks among the entities the context already tracks before it
            // queries, and it gives null for an unknown id.
            var electronPoA = await DbSet.FindAsync(id);
            if (electronPoA == null)
                return;
            electronPoA.IdOs = idOs;
            electronPoA.PackageChainId = packageChainId;
            // This saves every pending change of the shared context, not only this entity.
            await Context.SaveChangesAsync();
        }

        public Task<ElectronPoA> SelectFirsOrDefault(Guid id) => DbSet.FirstOrDefaultAsync(q => q.Id == id);

        public Task<List<ElectronPoA>> SelectListById(List<Guid> ids) => DbSet.Where(q => ids.Contains(q.Id)).ToListAsync();

        /// <summary>
        /// The format arguments are {0}, the escaped text, and {1}, the integer of
        /// ErrorOnProcessing; for example, "Ab'c" arrives as "ab''c".
        /// </summary>
        public Task<List<Guid>> SelectIdOfWarningWithSearchText(string searchText) =>
            Context.SelectFirstColumn<Guid>(string.Format(_rawQuery.ElectronPoAThatWarningWithSearchText,
                RawSql.SearchText(searchText), (int)PoAStatus.ErrorOnProcessing));

        /// <summary>
        /// This works like the warning search, with {2} added as the integer of Sent.
        /// </summary>
        public Task<List<Guid>> SelectIdOfErrorWithSearchText(string searchText) =>
            Context.SelectFirstColumn<Guid>(string.Format(_rawQuery.ElectronPoAThatErrorWithSearchText,
                RawSql.SearchText(searchText), (int)PoAStatus.ErrorOnProcessing, (int)PoAStatus.Sent));

        public Task SetElectronPoAWaitSendAndSave(ElectronPoA electronPoA)
        {
            electronPoA.Status = PoAStatus.ReadyToSend;
            return UpdateAsync(electronPoA);
        }

        public Task SetThatPoASend(ElectronPoA electronPoA, string docFlowId)
        {
            electronPoA.DocFlowId = docFlowId;
            electronPoA.Status = PoAStatus.Sent;
            return UpdateAsync(electronPoA);
        }

        /// <summary>
        /// The caller picks the status, so this overload serves any error status rather than one
        /// fixed value.
        /// </summary>
        public Task SetErrorText(ElectronPoA electronPoA, PoAStatus status, string errorText)
        {
            electronPoA.Status = status;
            electronPoA.ErrorText = errorText;
            return UpdateAsync(electronPoA);
        }

        public async Task SetErrorText(Guid id, PoAStatus status, string errorText)
        {
            // An unknown id is skipped with no error and no save.
            var electronPoA = await DbSet.FindAsync(id);
            if (electronPoA != null)
                await SetErrorText(electronPoA, status, errorText);
        }

        /// <summary>
        /// Ведомство отклонило доверенность
        /// </summary>
        public Task SetDepartmentError(ElectronPoA electronPoA)
        {
            electronPoA.Status = PoAStatus.Rejected;
            return UpdateAsync(electronPoA);
        }

        /// <summary>
        /// Доверенность принята ведомством и перенесена в таблицу доверенностей с id idInProxyTable
        /// </summary>
        public Task SetStatusAllDoneAndSave(ElectronPoA electronPoA, string idInProxyTable)
        {
            electronPoA.IdInProxyTable = idInProxyTable;
            electronPoA.Status = PoAStatus.ConfirmedInFfms;
            return UpdateAsync(electronPoA);
        }
    }
}
