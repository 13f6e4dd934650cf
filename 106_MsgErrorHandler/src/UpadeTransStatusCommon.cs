/*
 * Routes a status update to the per-department implementation registered under its DepartmentType.
 * The constructor registers each injected IUpadeTransStatusDep under that key.
 */
using Common.Interfaces.Enums;
using CommonModule.Interfaces.BaseFactory;
using CommonModule.CommonFactory;
using MsgErrorHandler.Interfaces;
using System.Collections.Generic;
using MsgErrorHandler.Interfaces.Base;

namespace MsgErrorHandler
{
    public class UpadeTransStatusCommon : IUpadeTransStatus
    {
        readonly IBaseFactoryDepartment<IUpadeTransStatusDep> _updTransStateDep;

        public UpadeTransStatusCommon(IEnumerable<IUpadeTransStatusDep> statDepUpd)
        {
            _updTransStateDep = new BaseFactoryDepartment<IUpadeTransStatusDep>();
            foreach (var d in statDepUpd)
            {
                _updTransStateDep.AddInstance(d.DepartmentType, d);
            }
        }

        public void UpdataTransStatus(DepartmentType departmentType, string xmid)
        {
            // The department is used both to choose the implementation and as an argument; the Fss
            // implementation ignores the argument.
            _updTransStateDep.GetInstance(departmentType).UpdataTransStatus(departmentType, xmid);
        }
    }
}
