using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Interfaces.Handlers.LocationFinder
{
    /// <summary>
    /// Location finder of one department, as the factory collects it.
    /// </summary>
    public interface ILocationFinderDep : ILocationFinder
    {
        DepartmentType SupportDepartmentType { get; }
    }
}
