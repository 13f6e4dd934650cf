using Common.Interfaces.Enums;
using CommonModule.Interfaces.PackageDesc;

namespace CommonModule.Interfaces.CalcInfo.RegInfo.Base
{
    /// <summary>
    /// Support function to calc trans and package info
    /// based one department
    /// </summary>
    public interface ISupRegInfo
    {
        /// <summary>
        /// Get packgeDesc about package
        /// </summary>
        string GetPackageDesc(DepartmentType departmentType, IPackageDesc packageDesc);

        /// <summary>
        /// Generate code Rx code by regulation
        /// </summary>
        /// <param name="departmentType">Type of department call function</param>
        /// <param name="codeForSelect">Code like XXX1100000000000.01.9045-XXX1100000000000.02.9045-1480418059541 where 00000000000
        /// - inn рег org XXX110 - oid
        /// .01 трансферт SOURCE
        /// .9045 - edoregtype
        ///</param>
        /// <param name="packageDesc">Input data</param>
        /// <returns>Code by regulation like source from type XXX1100000000000.01.9051</returns>
        string SelectCode(DepartmentType departmentType, string codeForSelect, IPackageDesc packageDesc);

        /// <summary>
        /// Test if trans is error
        /// </summary>
        /// <param name="packageDesc">Input data</param>
        /// <returns>Full trans info</returns>
        string GetFullTransInfo(DepartmentType departmentType, IPackageDesc packageDesc);

        /// <summary>
        /// Update trans info
        /// </summary>
        /// <param name="oldTransInfo">Old info</param>
        /// <param name="departmentType">Type of department</param>
        /// <param name="docFlowType">Type of doc flow</param>
        /// <param name="transCode">Trans code</param>
        /// <param name="transState">New trans sate</param>
        string UpdateTransInfo(DepartmentType departmentType,int docFlowType,string oldTransInfo, int transCode, TransactionState transState);
    }
}
