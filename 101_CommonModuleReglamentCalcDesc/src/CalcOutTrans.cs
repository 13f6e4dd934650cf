/*
 * Resolves the transaction enum type for a department and document-flow type, then returns the one
 * value of that enum whose IsOutTrans attribute is true, or -1 when there are none or several.
 */
using System;
using CommonModule.Interfaces.CalcInfo.CalcOutTrans.Base;
using CommonModule.Interfaces.CalcInfo.EdoDesc;
using CommonModule.Reglament.CalcDesc.Support;
using Common.Interfaces.Enums;

namespace CommonModule.Reglament.CalcDesc
{
    public class CalcOutTrans : ICalcOutTrans
    {
        private readonly IEdoTypeInfo _edoTypeInfo;

        public CalcOutTrans(IEdoTypeInfo edoTypeInfo)
        {
            _edoTypeInfo = edoTypeInfo;
        }

        public int GetOutTransNumber(DepartmentType depType, int docFlowType)
        {
            Type transType = _edoTypeInfo.GetTranType(depType,docFlowType);

            return CalcOutTransSup.GetOuTransByType(transType);
        }
    }
}
