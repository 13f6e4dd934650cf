/*
 * Implements the FSS rules for transaction status data. The document-flow state JSON is
 * deserialized and, if still INIT, moved to ERROR, then serialized back. Any other state is
 * returned unchanged. Asking this department for a default object always throws
 * NotSupportedException.
 */
using System;
using Common.Interfaces.Enums;
using CommonModule.Interfaces.CalcInfo.RegInfo;
using CommonModule.Reglament.Department.Fss;
using Helper.Static.Serialization;
using MessageBroker.Messages.Dto.TransInfo;

namespace CommonModule.Reglament.CalcDesc.Dep.Fss
{
    public class FssOperateWithTransStatus : IOperateWithTransStatusDep, IOperateWithTransStatus
    {
        public DepartmentType DepartmentType => DepartmentType.Fss;

        public string SetDoStatusToErrorWhenErrorTrans(DepartmentType departmentType, string existData)
        {
            var preparedData = JsonSerializationHelper.JsonDeserialize<DocFlowStates>(existData);

            if (preparedData.DocFlowCommonState == Common.Interfaces.Enums.DocFlowState.INIT)
            {
                preparedData.DocFlowCommonState = DocFlowState.ERROR;
            }
            return JsonSerializationHelper.JsonSerialize(preparedData, true);
        }

        public string GeDefObject(DepartmentType departmentType, int docFlowType, string docFlowId)
        {
            throw new NotSupportedException();
        }
    }
}
