/*
 * Declares the repository contract for FnsDirection entities, adding asynchronous queries: an
 * existence check of a code for a box, a list of codes, and a filter over box names.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.Directions;

namespace Db.Interfaces.MainDb.Repo.Directions
{
    /// <summary>
    /// Направления ФНС
    /// </summary>
    public interface IDirectionsFnsRepo : IRepositoryBase<FnsDirection>
    {
        Task<bool> DirectionExistForBox(string boxName, string codeIFns);

        Task<List<string>> GetAllIFnsDirectionCodeExcludePfs(string boxName);

        Task<List<string>> SelectBoxesWhere(List<string> boxNames);
    }
}
