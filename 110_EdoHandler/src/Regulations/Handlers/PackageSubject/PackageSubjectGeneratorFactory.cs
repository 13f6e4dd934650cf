/*
 * Builds a lookup from department to package subject generator out of every generator it is given,
 * then hands out the one registered for a requested department. The map is filled once in the
 * constructor and only read afterwards. A duplicated department during construction, or an unknown
 * one on lookup, ends in NotSupportedException.
 */
using System.Collections.Generic;
using EdoHandler.Regulations.Interfaces.Handlers.PackageSubject;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Handlers.PackageSubject
{
    internal class PackageSubjectGeneratorFactory : IPackageSubjectGeneratorFactory
    {
        private readonly IDictionary<DepartmentType, IPackageSubjectGenerator> _generators;


        public PackageSubjectGeneratorFactory(IEnumerable<IPackageSubjectGenerator> generators)
        {
            _generators = new Dictionary<DepartmentType, IPackageSubjectGenerator>();
            InitFactory(generators);
        }


        public IPackageSubjectGenerator GetGenerator(DepartmentType department)
        {
            // Checked explicitly so that a missing department gives a message naming it, rather
            // than a bare KeyNotFoundException from the indexer.
            if (!_generators.ContainsKey(department))
            {
                throw new System.NotSupportedException("Из фабрики с именем [IDirectionInfoGeneratorFactory] " +
                                                       $"был запрошено значение по ключу [{department.Name}]");
            }
            
            return _generators[department];
        }
        
        
        private void InitFactory(IEnumerable<IPackageSubjectGenerator> generators)
        {
            foreach (var generator in generators)
            {
                // Two generators that report the same SupportDepartmentType stop construction, so
                // neither one silently replaces the other.
                if(_generators.ContainsKey(generator.SupportDepartmentType))
                {
                    throw new System.NotSupportedException("При инициализации фабрики [IPackageSubjectGenerator] " +
                                                           $"произошло дублирование по департаменту с именем [{generator.SupportDepartmentType.Name}]");
                }
                _generators.Add(generator.SupportDepartmentType, generator);
            }
        }
    }
}
