using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Interfaces.Handlers.HeaderGenerator
{
    /// <summary>
    /// Header generator of one department, as the factory collects it.
    /// </summary>
    public interface IMessageHeaderGeneratorDep : IMessageHeaderGenerator
    {
        DepartmentType SupportDepartmentType { get; }
    }
}
