/*
 * Routes EDO type questions to the per-department implementation registered for the requested
 * DepartmentType, keyed by each implementation's own DepartmentType property.
 */
using System;
using System.Collections.Generic;
using CommonModule.Interfaces.BaseFactory;
using CommonModule.Interfaces.CalcInfo.EdoDesc;
using CommonModule.CommonFactory;
using Common.Interfaces.Enums;

namespace CommonModule.Reglament.CalcDesc
{
    public class EdoTypeInfo: IEdoTypeInfo
    {
        private readonly IBaseFactoryDepartment<IEdoTypeInfoDep> _edoTypeInfo;

        /// <summary>
        /// Every injected department implementation is added to the factory at construction; later
        /// lookups only read it.
        /// </summary>
        public EdoTypeInfo(IEnumerable<IEdoTypeInfoDep> edoInfo)
        {
            _edoTypeInfo = new BaseFactoryDepartment<IEdoTypeInfoDep>();
            foreach (var edoTypeInfoDep in edoInfo)
            {
                _edoTypeInfo.AddInstance(edoTypeInfoDep.DepartmentType, edoTypeInfoDep);
            }
        }

        public Type GetEdoType(DepartmentType departmentType)
        {
            return _edoTypeInfo.GetInstance(departmentType).GetEdoType(departmentType);
        }

        public Type GetTranType(DepartmentType departmentType, int edoType)
        {
            return _edoTypeInfo.GetInstance(departmentType).GetTranType(departmentType, edoType);
        }

        public Type GetDocTypeForTrans(DepartmentType departmentType, int edoType)
        {
            return _edoTypeInfo.GetInstance(departmentType).GetDocTypeForTrans(departmentType, edoType);
        }
    }
}
