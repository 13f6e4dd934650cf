using Common.Interfaces.Enums;

namespace DocFlowBuilder.Interfaces
{
    /// <summary>
    /// Document-flow history builder of one department.
    /// </summary>
    public interface IDocFlowDepBuilder : IDocFlowBuilder
    {
        DepartmentType DepartmentType { get; }
    }
}
