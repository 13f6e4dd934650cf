using Common.Interfaces.Enums;
using CommonModule.Interfaces.CalcInfo.RegInfo.Base;
using System;

namespace CommonModule.Interfaces.CalcInfo.RegInfo
{
    /// <summary>
    /// Support reg functions by edo type
    /// </summary>
    public interface ISupRegEdo<out T> : ISupRegInfo where T : Enum
    {
        /// <summary>
        /// Edo type served; ISupRegDepartment is the counterpart keyed by department.
        /// </summary>
        T TypeOfEdo { get; }
    }
}
