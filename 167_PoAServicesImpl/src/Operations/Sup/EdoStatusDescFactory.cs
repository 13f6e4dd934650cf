/*
 * Maps each department to its status-code descriptor. The map is built once from every injected
 * IEdoStatusDescDep, each registered under its own Department, and GetByDep looks it up.
 */
using System.Collections.Generic;
using Common.Interfaces.Enums;
using Common.Interfaces.Impl.Factories;
using Common.Interfaces.Interfaces.Factory;
using PoA.Interface.Operations.EdoStatusDetector.Sup;

namespace PoA.Services.Impl.Operations.Sup
{
    public class EdoStatusDescFactory : IEdoStatusDescFactory
    {
        private readonly IBaseFactoryForEnum<DepartmentsType, IEdoStatusDescBase> _implBaseFactoryForEnum;

        /// <summary>
        /// The registered set is whatever the container injects; a department without an
        /// implementation has no entry here.
        /// </summary>
        public EdoStatusDescFactory(IEnumerable<IEdoStatusDescDep> edoStatusResolver)
        {
            _implBaseFactoryForEnum = new BaseFactoryForEnum<DepartmentsType, IEdoStatusDescBase>();

            foreach (var edoStatusDesc in edoStatusResolver)
            {
                _implBaseFactoryForEnum.AddInstance(edoStatusDesc.Department, edoStatusDesc);
            }
        }

        public IEdoStatusDescBase GetByDep(DepartmentsType departmentsType) =>
            _implBaseFactoryForEnum.GetInstance(departmentsType);
    }
}
