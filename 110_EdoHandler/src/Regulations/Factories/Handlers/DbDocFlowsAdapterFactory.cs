/*
 * Builds, once at construction, a lookup from department type to the document-flow adapter that
 * declares support for it, and hands the matching adapter back on request. The constructor
 * receives every registered IDbDocFlowAdapterDep, and InitFactory indexes each one by its
 * SupportDepartmentType. GetProvider then only reads the dictionary, so the same adapter instance
 * is returned on every call for a given department.
 */
using System;
using System.Collections.Generic;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Interfaces.Handlers.DbDocFlowsAdapter;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Factories.Handlers
{
    public class DbDocFlowsAdapterFactory : IDbDocFlowsAdapterFactory
    {
        private readonly IDictionary<DepartmentType, IDbDocFlowAdapter> _dbDocFlowAdapters;

        public DbDocFlowsAdapterFactory(IEnumerable<IDbDocFlowAdapterDep> dbDocFlowAdapters)
        {
            _dbDocFlowAdapters = new Dictionary<DepartmentType, IDbDocFlowAdapter>();

            InitFactory(dbDocFlowAdapters);
        }

        public IDbDocFlowAdapter GetProvider(DepartmentType departmentType)
        {
            if (!_dbDocFlowAdapters.ContainsKey(departmentType))
                throw new NotSupportedException($"У фабрики [{nameof(DbDocFlowsAdapterFactory)}] пытаются запросить реализацию для типа [{departmentType.Name}] который не зарегистрирован!");

            return _dbDocFlowAdapters[departmentType];
        }

        private void InitFactory(IEnumerable<IDbDocFlowAdapterDep> dbDocFlowAdapters)
        {
            foreach (var dbDocFlowAdapter in dbDocFlowAdapters)
            {
                // If two adapters declare the same department, construction fails outright instead
                // of the later one silently replacing the earlier.
                if (_dbDocFlowAdapters.ContainsKey(dbDocFlowAdapter.SupportDepartmentType))
                    throw new NotSupportedException($"Для фабрики [{nameof(DbDocFlowsAdapterFactory)}] происходит дублирования для департамента типа [{dbDocFlowAdapter.SupportDepartmentType.Name}]!");

                _dbDocFlowAdapters.Add(dbDocFlowAdapter.SupportDepartmentType, dbDocFlowAdapter);
            }
        }
    }
}
