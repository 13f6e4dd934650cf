/*
 * Declares the repository contract for ElectronPoA entities: asynchronous lookups by Guid,
 * searches returning the ids of warning or error entries matching a text, and operations that
 * change status or error text.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Interfaces.Enums;
using Db.Interfaces.Common;
using Db.Interfaces.Entities.DoverDb;

namespace Db.Interfaces.PoADb.Repo
{
    /// <summary>
    /// Электронные доверенности
    /// </summary>
    public interface IElectronPoARepo : IRepositoryBase<ElectronPoA>
    {
        Task AppendDateAboutOnline(Guid id, Guid idOs, Guid packageChainId);

        Task<ElectronPoA> SelectFirsOrDefault(Guid id);

        Task<List<ElectronPoA>> SelectListById(List<Guid> ids);

        Task<List<Guid>> SelectIdOfWarningWithSearchText(string searchText);

        Task<List<Guid>> SelectIdOfErrorWithSearchText(string searchText);

        Task SetElectronPoAWaitSendAndSave(ElectronPoA electronPoA);

        Task SetThatPoASend(ElectronPoA electronPoA, string docFlowId);

        /// <summary>
        /// Two overloads: one takes the loaded entity, the other only its Guid id, for callers that
        /// hold just the id.
        /// </summary>
        Task SetErrorText(ElectronPoA electronPoA, PoAStatus status, string errorText);

        Task SetErrorText(Guid id, PoAStatus status, string errorText);

        Task SetDepartmentError(ElectronPoA electronPoA);

        Task SetStatusAllDoneAndSave(ElectronPoA electronPoA, string idInProxyTable);
    }
}
