/*
 * Repository for fss_req_answer_result_info rows with no added members, using whatever DbContext
 * type it is constructed with.
 */
using Db.Interfaces.Entities.MainDb.FssRequirements;
using Db.Interfaces.MainDb.Repo.Fss;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.Fss
{
    public class FssReqAnswerResultInfoRepo<TContext> : RepositoryBase<TContext, FssReqAnswerResultInfo>, IFssReqAnswerResultInfoRepo where TContext : DbContext
    {
        public FssReqAnswerResultInfoRepo(TContext context) : base(context)
        {
        }
    }
}
