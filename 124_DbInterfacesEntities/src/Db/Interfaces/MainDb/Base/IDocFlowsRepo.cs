/*
 * Declares a generic repository for DocFlowBase-derived entities, adding an asynchronous lookup of
 * one doc flow by its long id.
 */
using System.Threading.Tasks;
using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.DocFlows;

namespace Db.Interfaces.MainDb.Base
{
    /// <summary>
    /// Документообороты направления
    /// </summary>
    public interface IDocFlowsRepo<TDocFlow> : IRepositoryBase<TDocFlow>
        where TDocFlow : DocFlowBase
    {
        Task<TDocFlow> GetFirstOrDefaultById(long id);
    }
}
