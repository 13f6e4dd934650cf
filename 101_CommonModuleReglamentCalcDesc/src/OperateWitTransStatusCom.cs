/*
 * Composite that forwards transaction-status operations to the IOperateWithTransStatusDep
 * registered for the given department, such as the FSS implementation, which refuses GeDefObject.
 */
using System.Collections.Generic;
using Common.Interfaces.Enums;
using CommonModule.CommonFactory;
using CommonModule.Interfaces.BaseFactory;
using CommonModule.Interfaces.CalcInfo.RegInfo;

namespace CommonModule.Reglament.CalcDesc
{
    public class OperateWitTransStatusCom : IOperateWithTransStatus
    {
        private readonly IBaseFactoryDepartment<IOperateWithTransStatusDep> _transStatDepOperatorFactory;

        /// <summary>
        /// Each department implementation is keyed by its own DepartmentType, so callers pick
        /// behaviour just by passing a department.
        /// </summary>
        public OperateWitTransStatusCom(
            IEnumerable <IOperateWithTransStatusDep> operateWithTransStatusDeps)
        {
            _transStatDepOperatorFactory = new BaseFactoryDepartment<IOperateWithTransStatusDep>();

            foreach (var operateWithTransStatusDep in operateWithTransStatusDeps)
            {
                _transStatDepOperatorFactory.AddInstance(operateWithTransStatusDep.DepartmentType, operateWithTransStatusDep);
            }
        }

        /// <summary>
        /// The department argument both selects the implementation and is passed on to it.
        /// </summary>
        public string SetDoStatusToErrorWhenErrorTrans(DepartmentType departmentType, string existData)
        {
            return _transStatDepOperatorFactory.GetInstance(departmentType).SetDoStatusToErrorWhenErrorTrans(departmentType, existData);
        }

        public string GeDefObject(DepartmentType departmentType, int docFlowType, string docFlowId)
        {
            return _transStatDepOperatorFactory.GetInstance(departmentType).GeDefObject(departmentType, docFlowType, docFlowId);
        }
    }
}
