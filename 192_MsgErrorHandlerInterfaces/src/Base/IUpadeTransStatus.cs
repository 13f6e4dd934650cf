using Common.Interfaces.Enums;

namespace MsgErrorHandler.Interfaces.Base
{
    /// <summary>
    /// Sets the status of a document flow (by its xmid) after an error notice.
    /// </summary>
    public interface IUpadeTransStatus
    {
        void UpdataTransStatus(DepartmentType departmentType, string xmid);
    }
}
