using System;
using Common.Interfaces.Enums;

namespace CommonModule.Interfaces.CalcInfo.RegInfo
{
    /// <summary>
    /// Work with status object. Basic functions
    /// </summary>
    public interface IOperateWithTransStatus
    {
        /// <summary>
        /// If new trans is error set def object to error status
        /// </summary>
        /// <param name="departmentType">Department. Use to reg</param>
        /// <param name="existData">Existing data ids</param>
        string SetDoStatusToErrorWhenErrorTrans(DepartmentType departmentType,string existData);

    

        /// <summary>
        /// Get def object
        /// </summary>
        /// <param name="departmentType">Type of department</param>
        /// <param name="docFlowType">Type of doc flow</param>
        /// <param name="docFlowId">Doc flow id</param>
        string GeDefObject(DepartmentType departmentType, int docFlowType,string docFlowId);
    }

    /// <summary>
    /// Adds the department an implementation is bound to.
    /// </summary>
    public interface IOperateWithTransStatusDep: IOperateWithTransStatus
    {
        /// <summary>
        /// The inherited methods also receive a department, so the bound value and the argument can
        /// differ; callers should pass matching values.
        /// </summary>
        DepartmentType DepartmentType { get; }
    }
}
