/*
 * Builds a transaction from its build information for the department that DepartmentType names.
 */
using Common.Interfaces.Enums;
using CommonModule.Interfaces.MsgInterfaces;
using CommonModule.Interfaces.MsgInterfaces.TransBuildInfo;

namespace TransactionBuilder.Interfaces
{
    /// <summary>
    /// Построитель транзакций одного подразделения.
    /// </summary>
    public interface ITransBuilderDep
    {
        DepartmentType DepartmentType { get; }

        ITransInfo Build(ITransBuildInfo buildInfo);
    }
}
