/*
 * Flips the read flag of a document flow for any DocFlowBase-derived entity through its
 * repository, saves the change and returns the new value. An id with no record throws
 * DocFlowNotFoundException.
 */
using System.Threading.Tasks;
using CommonHandler.Interface.Exception;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Db.Interfaces.MainDb.Base;
using Services.Shared.Interfaces;

namespace Services.Shared
{
    public abstract class DbOperationBase<TDocFlow> : IDbOperation<TDocFlow> where TDocFlow : DocFlowBase
    {
        private readonly IDocFlowsRepo<TDocFlow> _docFlowsRepo;

        protected DbOperationBase(IDocFlowsRepo<TDocFlow> docFlowsRepo)
        {
            _docFlowsRepo = docFlowsRepo;
        }

        public async Task<bool> ChangeReadStatus(long docFlowId)
        {
            var docFlow = await _docFlowsRepo.GetFirstOrDefaultById(docFlowId);
            if (docFlow == null)
            {
                throw new DocFlowNotFoundException(docFlowId);
            }

            // A toggle, not a set: two calls restore the original state, e.g. false becomes true
            // and then false again.
            docFlow.IsRead = !docFlow.IsRead;
            await _docFlowsRepo.UpdateAsync(docFlow);

            return docFlow.IsRead;
        }
    }
}
