using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Interfaces.Handlers.UserRequests
{
    /// <summary>
    /// Gives the direction info generator of a department.
    /// </summary>
    public interface IDirectionInfoGeneratorFactory
    {
        IDirectionInfoGenerator GetGenerator(DepartmentType department);
    }
}
