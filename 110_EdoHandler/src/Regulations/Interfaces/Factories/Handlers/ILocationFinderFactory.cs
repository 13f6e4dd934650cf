using EdoHandler.Regulations.Interfaces.Handlers.LocationFinder;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Interfaces.Factories.Handlers
{
    /// <summary>
    /// Gives the location finder of a department.
    /// </summary>
    public interface ILocationFinderFactory
    {
        ILocationFinder GetFinder(DepartmentType departmentType);
    }
}
