using Common.Interfaces.Enums;
using System;

namespace CommonModule.Interfaces.CalcInfo.EdoDesc
{
    /// <summary>
    /// Base functions to work with edo 
    /// By interval types
    /// </summary>
    public interface IEdoTypeInfo
    {
        /// <summary>
        /// Get edo type
        /// </summary>
        /// <param name="departmentType">Type of department where we searchig for edo</param>
        Type GetEdoType(DepartmentType departmentType);
        
        /// <summary>
        /// Get trans type
        /// </summary>
        /// <param name="departmentType">Type of department where we searchig for trans</param>
        /// <param name="edoType">Typeof edo</param>
        Type GetTranType(DepartmentType departmentType, int edoType);
        
        /// <summary>
        /// Get doc type
        /// </summary>
        /// <param name="departmentType">Type of department where we searchig for trans</param>
        /// <param name="edoType">Type of edo</param>
        Type GetDocTypeForTrans(DepartmentType departmentType, int edoType);

    }
}
