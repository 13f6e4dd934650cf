using System.Threading.Tasks;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;

namespace Db.Interfaces.MainDb.Base
{
    /// <summary>
    /// Folder of the fund's doc flows.
    /// </summary>
    public static class FssDocFlowsRepoExtension
    {
        /// <summary>
        /// Puts the doc flow found by its id, doc flow type code and box into the given folder.
        /// </summary>
        public static async Task UpdateFolderId(this IDocFlowsRepo<FssDocFlow> docFlowsRepo, string docFlowId,
            int docFlowType, int folderId, string boxName)
        {
            var docFlow = await docFlowsRepo.GetFirstWhereAsync(q =>
                q.DocFlowId == docFlowId && q.DocFlowType == docFlowType && q.BoxName == boxName);
            docFlow.Folder = folderId;
            await docFlowsRepo.UpdateAsync(docFlow);
        }
    }
}
