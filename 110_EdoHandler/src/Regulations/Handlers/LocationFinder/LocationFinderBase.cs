/*
 * Finds where a doc flow's data is kept by looking it up in a department's old doc flow table. If
 * no row is found, the result is the new store. A row not yet converted is read by path, and a
 * converted row is read from the repository.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Db.Interfaces.Common;
using EdoHandler.Regulations.Interfaces.Factories.Enums;
using EdoHandler.Regulations.Interfaces.Handlers.LocationFinder;
using Microsoft.EntityFrameworkCore;
using ZalneTro;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Handlers.LocationFinder
{
    internal abstract class LocationFinderBase<TOldDocFlowRepo, TOldDocFlow> :
        ILocationFinderDep where TOldDocFlowRepo : IRepositoryBase<TOldDocFlow>
        where TOldDocFlow : class, IConverted
    {
        protected readonly TOldDocFlowRepo OldDocFlowRepo;

        protected LocationFinderBase(TOldDocFlowRepo oldRepo)
        {
            OldDocFlowRepo = oldRepo;
        }

        public abstract DepartmentType SupportDepartmentType { get; }

        public async Task<StoreType> GetDocFlowLocation(string docFlowId)
        {
            // EF.Functions.Like with % on both sides matches any DocFlowId that contains the given
            // text, and the first match decides. A null id formats to %% and matches any row with
            // a DocFlowId.
            var repoRes = await OldDocFlowRepo.GetFirstWhereAsync(PredicateBuilder.Create<TOldDocFlow>(
                q => EF.Functions.Like(q.DocFlowId, string.Format("%{0}%", docFlowId))));
            // A row with Converted 0 or below gives InRepositoryByPath; 1 or more gives
            // InRepository.
            return repoRes == null ? StoreType.NewStore :
                repoRes.Converted < 1 ? StoreType.InRepositoryByPath : StoreType.InRepository;
        }
    }
}
