using System;
using Common.Interfaces.Enums;

namespace CommonModule.Interfaces.CalcInfo.CalcOutTrans.Base
{
    /// <summary>
    /// Provide function for CalcOutTrans module
    /// </summary>
    public interface ICalcOutTrans
    {
        /// <summary>
        /// Method to calculate new outTransfer number
        /// </summary>
        /// <param name="depType">Type of departmnt</param>
        /// <param name="docFlowType">Type of edo</param>
        int GetOutTransNumber(DepartmentType depType,int docFlowType);
    }
}
