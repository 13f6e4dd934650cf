/*
 * Extension helpers for a department. Its numeric code is simply its Value, and a document-flow
 * code is resolved within this department through DocFlowType.TryGetFromIntValue.
 */
using System;
using ZalneTro.Abstractions.Abstract;

namespace ZalneTro.Abstractions.Extensions.Regulations
{
    public static class DepartmentTypeExtension
    {
        public static int GetCode(this DepartmentType departmentType)
        {
            return departmentType.Value;
        }

        public static DocFlowType ParseDocFlowType(this DepartmentType departmentType, int docFlowTypeCode)
        {
            // The lookup is scoped to this department. When it fails, a NotSupportedException
            // naming both the department and the code is thrown, so the method never returns a
            // default.
            if (!DocFlowType.TryGetFromIntValue(docFlowTypeCode, departmentType, out var docFlowType))
            {
                throw new NotSupportedException($"Не удалось определить тип ДО для ведомства с именем  [{departmentType.Name}] и ДО с кодом [{docFlowTypeCode}]");
            }
            return docFlowType;
        }
    }
}
