/*
 * Declares the repository contract for PrivateCert entities, adding an asynchronous query that
 * returns thumbprint strings for a box name.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.Common;

namespace Db.Interfaces.MainDb.Repo.Common
{
    /// <summary>
    /// Личные сертификаты ящиков
    /// </summary>
    public interface IPrivateCertsRepo : IRepositoryBase<PrivateCert>
    {
        Task<List<string>> GetPersonalCertThumbsFromBox(string boxName);
    }
}
