/*
 * Declares the repository contract for PowerOfAttorneyDbEntry entities: lookups by string id or id
 * list, and id queries split by expiry state, each with optional search text and ordering.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Db.Interfaces.Common;
using Db.Interfaces.Entities.DoverDb;

namespace Db.Interfaces.PoADb.Repo
{
    /// <summary>
    /// Доверенности старого формата (PROXY_PROXY)
    /// </summary>
    public interface IPowerOfAttorneyRepo : IRepositoryBase<PowerOfAttorneyDbEntry>
    {
        Task<PowerOfAttorneyDbEntry> SelectById(string id);

        Task<List<PowerOfAttorneyDbEntry>> SelectByListOfId(List<string> ids);

        /// <summary>
        /// Only the normal and expire-later queries take a warning time; SelectIdOfExpired needs
        /// none.
        /// </summary>
        Task<List<string>> SelectIdNormal(DateTime timeAboutWarning, string searchText = null, bool orderByFinDate = false);

        Task<List<string>> SelectIdOfExpireTimeLater(DateTime timeAboutWarning, string searchText = null, bool orderByFinDate = false);

        Task<List<string>> SelectIdOfExpired(string searchText = null, bool orderByFinDate = false);
    }
}
