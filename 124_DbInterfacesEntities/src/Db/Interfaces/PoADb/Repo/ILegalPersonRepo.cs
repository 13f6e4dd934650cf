/*
 * Declares the repository contract for LegalPerson entities, adding an asynchronous lookup by
 * string id and a text search.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Db.Interfaces.Common;
using Db.Interfaces.Entities.DoverDb;

namespace Db.Interfaces.PoADb.Repo
{
    /// <summary>
    /// Юридические лица
    /// </summary>
    public interface ILegalPersonRepo : IRepositoryBase<LegalPerson>
    {
        Task<LegalPerson> GetFirstWhereId(string id);

        Task<List<LegalPerson>> SelectLegPerson(string searchText);
    }
}
