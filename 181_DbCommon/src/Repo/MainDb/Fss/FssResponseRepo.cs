/*
 * Reads fss_responses rows. The query lower-cases each stored doc flow id before the IN check, so
 * a stored "Abc" matches a list entry "abc" but never "ABC".
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Db.Interfaces.Entities.MainDb.Response;
using Db.Interfaces.MainDb.Base;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.Fss
{
    public class FssResponseRepo<TContext> : RepositoryBase<TContext, FssResponse>, IDocFlowResponseRepo<FssResponse> where TContext : DbContext
    {
        public FssResponseRepo(TContext context) : base(context)
        {
        }

        /// <summary>
        /// Ответы по строковым id документооборотов, переданным в нижнем регистре
        /// </summary>
        public Task<List<FssResponse>> GetAllResponses(List<string> docFlowIds) =>
            DbSet.Where(q => docFlowIds.Contains(q.DocFlowId.ToLower())).ToListAsync();
    }
}
