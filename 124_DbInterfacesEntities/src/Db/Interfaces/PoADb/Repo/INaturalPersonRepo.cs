/*
 * Declares the repository contract for NaturalPerson entities, adding asynchronous lookups by
 * string id, by one SNILS or a list of them, and a text search.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Db.Interfaces.Common;
using Db.Interfaces.Entities.DoverDb;

namespace Db.Interfaces.PoADb.Repo
{
    /// <summary>
    /// Физические лица
    /// </summary>
    public interface INaturalPersonRepo : IRepositoryBase<NaturalPerson>
    {
        Task<NaturalPerson> SelectById(string id);

        Task<NaturalPerson> SelectBySnils(string snils);

        Task<List<NaturalPerson>> SelectAllBySnils(List<string> snils);

        Task<List<NaturalPerson>> SelectNaturalPerson(string searchText);
    }
}
