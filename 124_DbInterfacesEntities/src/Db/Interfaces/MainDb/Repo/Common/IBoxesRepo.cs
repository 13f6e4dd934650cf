/*
 * Declares the repository contract for Boxes entities, adding asynchronous credential, INN/KPP and
 * representative queries keyed by box name or INN.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.Common;

namespace Db.Interfaces.MainDb.Repo.Common
{
    /// <summary>
    /// Ящики (абоненты)
    /// </summary>
    public interface IBoxesRepo : IRepositoryBase<Boxes>
    {
        Task<bool> IsRepresentative(string boxName);

        Task<List<Tuple<string, string>>> LoadAllLoginAndPassword();

        /// <summary>
        /// Returns a named tuple, whereas LoadAllLoginAndPassword returns unnamed Tuple pairs.
        /// </summary>
        Task<(string Login, string Password)> LoadLoginAndPassword(string boxName);

        Task<List<string>> SelectAllBoxNamesByInnAndKpp(string inn, string kpp);

        Task<string> SelectFirstWhereInn(string inn);

        /// <summary>
        /// The only synchronous member of this interface.
        /// </summary>
        List<(string box, string inn)> SelectInnWithBoxName();
    }
}
