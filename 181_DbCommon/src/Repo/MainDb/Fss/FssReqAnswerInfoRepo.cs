/*
 * Repository for fss_req_answer_info rows; all its behavior is inherited from RepositoryBase over
 * the given context.
 */
using Db.Interfaces.Entities.MainDb.FssRequirements;
using Db.Interfaces.MainDb.Repo.Fss;
using Microsoft.EntityFrameworkCore;

namespace Db.Common.Repo.MainDb.Fss
{
    public class FssReqAnswerInfoRepo<TContext> : RepositoryBase<TContext, FssReqAnswerInfo>, IFssReqAnswerInfoRepo where TContext : DbContext
    {
        public FssReqAnswerInfoRepo(TContext context) : base(context)
        {
        }
    }
}
