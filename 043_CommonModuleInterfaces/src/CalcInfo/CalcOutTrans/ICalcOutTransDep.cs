using Common.Interfaces.Enums;
using Common.Interfaces.Support;
using CommonModule.Interfaces.CalcInfo.CalcOutTrans.Base;

namespace CommonModule.Interfaces.CalcInfo.CalcOutTrans
{
    /// <summary>
    /// Provide function for CalcOutTrans module
    /// By DepartmentType
    /// </summary>
    public interface ICalcOutTransDep:ICalcOutTrans
    {
        /// <summary>
        /// Department this implementation serves; GetOutTransNumber still takes a department
        /// argument of its own.
        /// </summary>
        DepartmentType DepType { get; }
    }
}
