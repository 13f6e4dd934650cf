using Common.Interfaces.Enums;
using MsgErrorHandler.Interfaces.Base;

namespace MsgErrorHandler.Interfaces
{
    /// <summary>
    /// Status updater of one department.
    /// </summary>
    public interface IUpadeTransStatusDep : IUpadeTransStatus
    {
        DepartmentType DepartmentType { get; }
    }
}
