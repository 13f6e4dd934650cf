/*
 * Extension helpers that read a document flow's position in the hierarchy. Its Value holds the
 * parent department as BaseType and its own Code. Its transactions come from
 * TransactionType.GetChildrenItems, and IsOut just passes through the flow's own flag.
 */
using  ZalneTro.Abstractions.Abstract;
using System.Collections.Generic;

namespace ZalneTro.Abstractions.Extensions.Regulations
{
    public static class DocFlowTypeExtension
    {
        public static IEnumerable<TransactionType> GetTransactionType(this DocFlowType docFlowType)
        {
            return TransactionType.GetChildrenItems(docFlowType);
        }

        public static DepartmentType GetDepartmentType(this DocFlowType docFlowType)
        {
            return docFlowType.Value.BaseType;
        }

        public static int GetCode(this DocFlowType docFlowType)
        {
            return docFlowType.Value.Code;
        }

        public static bool IsOut(this DocFlowType docFlowType)
        {
            return docFlowType.IsOut;
        }
    }
}
