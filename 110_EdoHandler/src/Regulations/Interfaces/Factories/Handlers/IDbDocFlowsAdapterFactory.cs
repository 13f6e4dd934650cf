using EdoHandler.Regulations.Interfaces.Handlers.DbDocFlowsAdapter;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Interfaces.Factories.Handlers
{
    /// <summary>
    /// Gives the doc flow adapter of a department.
    /// </summary>
    public interface IDbDocFlowsAdapterFactory
    {
        IDbDocFlowAdapter GetProvider(DepartmentType departmentType);
    }
}
