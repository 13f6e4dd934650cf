using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Interfaces.Handlers.DbDocFlowsAdapter
{
    /// <summary>
    /// Doc flow adapter of one department, as the factory collects it.
    /// </summary>
    public interface IDbDocFlowAdapterDep : IDbDocFlowAdapter
    {
        DepartmentType SupportDepartmentType { get; }
    }
}
