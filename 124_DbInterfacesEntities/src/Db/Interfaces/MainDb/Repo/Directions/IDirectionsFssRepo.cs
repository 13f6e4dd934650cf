/*
 * Declares the repository contract for FssDirection entities, adding asynchronous queries by box
 * name: directions filtered by rns, and thumbprint strings.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.Directions;

namespace Db.Interfaces.MainDb.Repo.Directions
{
    /// <summary>
    /// Направления ФСС
    /// </summary>
    public interface IDirectionsFssRepo : IRepositoryBase<FssDirection>
    {
        Task<List<FssDirection>> GetActualDirections(string boxName, string rns);

        Task<List<string>> GetThumbprints(string boxName);
    }
}
