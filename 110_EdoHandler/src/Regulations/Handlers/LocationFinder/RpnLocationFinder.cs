/*
 * Rpn doc flows are never looked up. Every id, null included, resolves to NewStore as an already
 * completed task, without touching any store.
 */
using System.Threading.Tasks;
using EdoHandler.Regulations.Interfaces.Factories.Enums;
using EdoHandler.Regulations.Interfaces.Handlers.LocationFinder;
using ZalneTro;
using ZalneTro.Abstractions.Abstract;


namespace EdoHandler.Regulations.Handlers.LocationFinder
{
    internal class RpnLocationFinder : ILocationFinderDep
    {
        public DepartmentType SupportDepartmentType => ZalneTro.Departments.DepartmentType.Rpn;

        public Task<StoreType> GetDocFlowLocation(string docFlowId)
        {
            return Task.FromResult<StoreType>(StoreType.NewStore);
        }
    }
}
