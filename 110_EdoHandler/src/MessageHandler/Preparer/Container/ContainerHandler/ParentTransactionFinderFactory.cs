/*
 * Maps each department to the single parent transaction finder registered for it, built once from
 * every injected IParentTransactionFinder.
 */
using System;
using System.Collections.Generic;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Container.ContainerHandler;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Preparer.Container.ContainerHandler
{
    internal class ParentTransactionFinderFactory : IParentTransactionFinderFactory
    {
        private readonly IDictionary<DepartmentType, IParentTransactionFinder> _generators;

        public ParentTransactionFinderFactory(IEnumerable<IParentTransactionFinder> generators)
        {
            _generators = new Dictionary<DepartmentType, IParentTransactionFinder>();
            InitFactory(generators);
        }
        
        /// <summary>
        /// Throws NotSupportedException for a department with no finder; if the finder list was
        /// empty, every call throws.
        /// </summary>
        public IParentTransactionFinder GetFinder(DepartmentType department)
        {
            if (!_generators.ContainsKey(department))
            {
                throw new NotSupportedException($"Из фабрики с именем [{nameof(IParentTransactionFinderFactory)}] был запрошено значение по ключу [{department.Name}]");
            }
            return _generators[department];
        }

        /// <summary>
        /// Keys come from each finder's SupportDepartmentType. Two finders that claim the same
        /// department make the constructor throw NotSupportedException, so a duplicate fails at
        /// construction instead of one finder silently replacing the other.
        /// </summary>
        private void InitFactory(IEnumerable<IParentTransactionFinder> generators)
        {
            foreach (var generator in generators)
            {
                if (_generators.ContainsKey(generator.SupportDepartmentType))
                {
                    throw new NotSupportedException($"При инициализации фабрики [{nameof(IParentTransactionFinderFactory)}] произошло дублирование по департаменту с именем [{generator.SupportDepartmentType.Name}]");
                }
                _generators.Add(generator.SupportDepartmentType, generator);
            }
        }
    }
}
