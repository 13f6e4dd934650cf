/*
 * Declares a generic repository for DocFlowResponseBase-derived entities, adding an asynchronous
 * batch lookup of responses.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Db.Interfaces.Common;
using Db.Interfaces.Entities.MainDb.DocFlows;

namespace Db.Interfaces.MainDb.Base
{
    /// <summary>
    /// Запросы и ответы по документооборотам
    /// </summary>
    public interface IDocFlowResponseRepo<TDocFlowResponse> : IRepositoryBase<TDocFlowResponse>
        where TDocFlowResponse : DocFlowResponseBase
    {
        /// <summary>
        /// Doc flow ids are strings here, whereas IDocFlowsRepo looks a doc flow up by a long id.
        /// </summary>
        Task<List<TDocFlowResponse>> GetAllResponses(List<string> docFlowIds);
    }
}
