using Common.Interfaces.Enums;
using CommonModule.Interfaces.CalcInfo.RegInfo.Base;

namespace CommonModule.Interfaces.CalcInfo.RegInfo
{
    /// <summary>
    /// Support reg functions by department
    /// </summary>
    public interface ISupRegDepartment:ISupRegInfo
    {
        /// <summary>
        /// Department served; ISupRegEdo is the counterpart keyed by edo type.
        /// </summary>
        DepartmentType DepartmentType { get; }
    }
}
