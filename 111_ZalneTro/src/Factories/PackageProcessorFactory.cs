/*
 * Creates package processors for a department, optionally with a package description. Registered
 * middlewares are asked first, in the order the enumerable yields them, and the first non-null
 * instance is returned. Only when all of them return null does the factory fall back to a fixed
 * department-to-type table and construct that type through the service provider. A department
 * missing from the table raises NotSupportedException.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Factories.Container;

namespace ZalneTro.Factories
{
    internal class PackageProcessorFactory : IPackageProcessorFactory
    {
        private readonly IServiceProvider _provider;
        private readonly IEnumerable<IPackageProcessorFactoryMiddleware> _middlewares;
        /// <summary>
        /// Built once per factory instance; holds the fallback processor type for each of five
        /// departments.
        /// </summary>
        private readonly Dictionary<DepartmentType, Type> _relationsDictionary;

        public PackageProcessorFactory(IServiceProvider provider, IEnumerable<IPackageProcessorFactoryMiddleware> middlewares)
        {
            _provider = provider;
            _middlewares = middlewares;
            _relationsDictionary = BuildRelations();
        }

        public IPackageProcessor Create(IPackageInfo packageInfo)
        {
            return CreateProcessor<IPackageProcessor>(packageInfo.Department, packageInfo);
        }

        /// <summary>
        /// No parameters reach the middlewares here, whereas the package description overloads pass
        /// packageInfo to them.
        /// </summary>
        public IPackageProcessorWithContent CreateWithContent(DepartmentType department)
        {
            return CreateProcessor<IPackageProcessorWithContent>(department);
        }

        public IPackageProcessorWithContent CreateWithContent(IPackageInfo packageInfo)
        {
            return CreateProcessor<IPackageProcessorWithContent>(packageInfo.Department, packageInfo);
        }

        private static Dictionary<DepartmentType, Type> BuildRelations()
        {
            return new Dictionary<DepartmentType, Type>
            {
	            { Departments.DepartmentType.Rpn, typeof(PackageProcessors.Rpn.PackageProcessor) },
	            { Departments.DepartmentType.Fns, typeof(PackageProcessors.Fns.PackageProcessor) },
	            { Departments.DepartmentType.Fss, typeof(PackageProcessors.Fss.PackageProcessor) },
                { Departments.DepartmentType.Pfr, typeof(PackageProcessors.Pfr.PackageProcessor) },
                { Departments.DepartmentType.Cyrovel, typeof(PackageProcessors.Cyrovel.PackageProcessor) },
            };
        }

        /// <summary>
        /// The parameters are given only to the middlewares; the table fallback constructs the
        /// mapped type with dependencies from the provider alone.
        /// </summary>
        private TProcessor CreateProcessor<TProcessor>(DepartmentType department, params object[] parameters)
            where TProcessor : class, IPackageProcessor
        {
            var result = TryCreateInstanceByMiddlewares<TProcessor>(parameters);

            if (result != null)
            {
                return result;
            }

            if (!_relationsDictionary.ContainsKey(department))
            {
                throw new NotSupportedException($"Контейнер типа [{department.Name}] не может быть создан!");
            }

            // The cast throws InvalidCastException if the mapped type does not implement the
            // requested TProcessor interface.
            return (TProcessor)ActivatorUtilities.CreateInstance(_provider, _relationsDictionary[department]);
        }

        private TProcessor TryCreateInstanceByMiddlewares<TProcessor>(params object[] parameters)
            where TProcessor : class, IPackageProcessor
        {
            foreach (var middleware in _middlewares)
            {
                var instance = middleware.TryCreate<TProcessor>(parameters);

                if (instance != null)
                {
                    return instance;
                }
            }

            return null;
        }
    }
}
