using EdoHandler.Regulations.Interfaces.Handlers.HeaderGenerator;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Interfaces.Factories.Handlers
{
    /// <summary>
    /// Gives the header generator of a department.
    /// </summary>
    public interface IHeaderGeneratorFactories
    {
        IMessageHeaderGenerator CreateGenerator(DepartmentType departmentType);
    }
}
