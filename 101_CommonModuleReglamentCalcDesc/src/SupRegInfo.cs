/*
 * Composite that routes package-description and transaction-info requests to the ISupRegDepartment
 * matching the department argument. The department implementations are indexed once, at
 * construction, by their own DepartmentType.
 */
using System.Collections.Generic;
using Common.Interfaces.Enums;
using CommonModule.Interfaces.BaseFactory;
using CommonModule.Interfaces.CalcInfo.RegInfo;
using CommonModule.Interfaces.CalcInfo.RegInfo.Base;
using CommonModule.Interfaces.PackageDesc;

namespace CommonModule.Reglament.CalcDesc
{
    public class SupRegInfo : ISupRegInfo
    {
        private readonly IBaseFactoryDepartment<ISupRegDepartment> _regByDepFactory;

        public SupRegInfo(IEnumerable<ISupRegDepartment> depRegInfo)
        {
            _regByDepFactory = new CommonFactory.BaseFactoryDepartment<ISupRegDepartment>();
            InitFactory(depRegInfo);
        }

        /// <summary>
        /// Fills the factory from the injected sequence; an empty sequence leaves no department
        /// available for lookups.
        /// </summary>
        private void InitFactory(IEnumerable<ISupRegDepartment> depRegInfo)
        {
            foreach (var supRegDepartment in depRegInfo)
            {
                _regByDepFactory.AddInstance(supRegDepartment.DepartmentType, supRegDepartment);
            }
        }

        public string GetPackageDesc(DepartmentType departmentType, IPackageDesc packageDesc)
        {
            return _regByDepFactory.GetInstance(departmentType).GetPackageDesc(departmentType, packageDesc);
        }

        public string SelectCode(DepartmentType departmentType, string codeForSelect, IPackageDesc packageDesc)
        {
            return _regByDepFactory.GetInstance(departmentType).SelectCode(departmentType, codeForSelect, packageDesc);
        }

        public string GetFullTransInfo(DepartmentType departmentType, IPackageDesc packageDesc)
        {
            return _regByDepFactory.GetInstance(departmentType).GetFullTransInfo(departmentType, packageDesc);
        }

        /// <summary>
        /// The department selects the handler, which receives the previous transaction info and the
        /// new code and state and returns the updated text.
        /// </summary>
        public string UpdateTransInfo(DepartmentType departmentType, int docFlowType, string oldTransInfo, int transCode, TransactionState transState)
        {
            return _regByDepFactory.GetInstance(departmentType).UpdateTransInfo(departmentType, docFlowType, oldTransInfo, transCode, transState);
        }
    }
}
