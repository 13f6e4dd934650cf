/*
 * Chooses the package-name parser for a department. The constructor indexes every injected
 * IPackageNameParserInternalDep by SupportDepartmentType in one pass. GetParser afterwards only
 * reads that table, handing back the same parser instance for each request with a given
 * department.
 */
using System;
using System.Collections.Generic;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Interfaces.Handlers.PackageNameParser;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Factories.Handlers
{
    public class PackageNameParserInternalFactories : IPackageNameParserInternalFactories
    {
        /// <summary>
        /// Filled only inside the constructor; no code here adds or removes entries afterwards.
        /// </summary>
        private readonly IDictionary<DepartmentType, IPackageNameParserInternal> _packageNameParserInternals;

        public PackageNameParserInternalFactories(IEnumerable<IPackageNameParserInternalDep> packageNameParserInternalDep)
        {
            _packageNameParserInternals = new Dictionary<DepartmentType, IPackageNameParserInternal>();
            InitFactory(packageNameParserInternalDep);
        }

        public IPackageNameParserInternal GetParser(DepartmentType departmentType)
        {
            // An unregistered department throws ArgumentException. The bracketed name in the
            // message is nameof(DepartmentType), and the key is formatted through ToString.
            if (!_packageNameParserInternals.ContainsKey(departmentType))
                throw new ArgumentException(string.Format("Попытка запроса данных из фабрики [{0}] по ключу [{1}]", nameof(DepartmentType), departmentType));

            return _packageNameParserInternals[departmentType];
        }

        private void InitFactory(IEnumerable<IPackageNameParserInternalDep> packageNameParserInternalDep)
        {
            foreach (var packageNameParserInternal in packageNameParserInternalDep)
            {
                // A duplicate department stops construction with ArgumentException, leaving no
                // factory instance.
                if (_packageNameParserInternals.ContainsKey(packageNameParserInternal.SupportDepartmentType))
                    throw new ArgumentException(string.Format("Дублирование ключей в фабрике [{0}] по значению [{1}]", nameof(IPackageNameParserInternalFactories), packageNameParserInternal.SupportDepartmentType));

                _packageNameParserInternals.Add(packageNameParserInternal.SupportDepartmentType, packageNameParserInternal);
            }
        }
    }
}
