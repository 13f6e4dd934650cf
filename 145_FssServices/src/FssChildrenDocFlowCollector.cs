/*
 * Loads every FSS flow that shares a group GUID, read-only and newest first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Db.Interfaces.MainDb.Base;
using Fss.Services.Interfaces;
using Microsoft.EntityFrameworkCore;

namespace Fss.Services
{
    public class FssChildrenDocFlowCollector
        : IChildrenDocFlowCollector<FssDocFlow>
    {
        private readonly IDocFlowsRepo<FssDocFlow> _docFlowsRepo;

        public FssChildrenDocFlowCollector(IDocFlowsRepo<FssDocFlow> docFlowsRepo)
        {
            _docFlowsRepo = docFlowsRepo;
        }

        /// <summary>
        /// Entities are loaded without tracking, so changes made to them are not saved by the
        /// context. Ties on LastUpdateDate are ordered by descending Id, and an unknown group
        /// yields an empty list.
        /// </summary>
        public async Task<ICollection<FssDocFlow>> GetChildren(string groupGuid)
        {
            return await _docFlowsRepo.DbSet
                .AsNoTracking()
                .Where(x => x.GroupGuid == groupGuid)
                .OrderByDescending(x => x.LastUpdateDate)
                .ThenByDescending(x => x.Id)
                .ToListAsync();
        }
    }
}
