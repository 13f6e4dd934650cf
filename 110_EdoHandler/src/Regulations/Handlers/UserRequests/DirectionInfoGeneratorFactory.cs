/*
 * Maps each department type to the single generator that supports it, built once from the injected
 * generator collection. Callers ask GetGenerator for a department and receive the registered
 * instance.
 */
using System;
using System.Collections.Generic;
using ZalneTro.Abstractions.Abstract;
using EdoHandler.Regulations.Interfaces.Handlers.UserRequests;

namespace EdoHandler.Regulations.Handlers.UserRequests
{
    internal class DirectionInfoGeneratorFactory : IDirectionInfoGeneratorFactory
    {
        private readonly IDictionary<DepartmentType, IDirectionInfoGenerator>
            _generators;

        public DirectionInfoGeneratorFactory(IEnumerable<IDirectionInfoGenerator> generators)
        {
            _generators = new Dictionary<DepartmentType, IDirectionInfoGenerator>();

            InitFactory(generators);
        }

        public IDirectionInfoGenerator GetGenerator(DepartmentType department)
        {
            // An unregistered department throws NotSupportedException naming that department,
            // rather than returning null.
            if (!_generators.ContainsKey(department))
            {
                throw new NotSupportedException(
                    $"Из фабрики с именем [{nameof(IDirectionInfoGeneratorFactory)}] был запрошено значение по ключу [{department.Name}]");
            }

            return _generators[department];
        }

        private void InitFactory(IEnumerable<IDirectionInfoGenerator> generators)
        {
            foreach (var typeInfo in generators)
            {
                // Two generators reporting the same SupportDepartmentType make construction fail,
                // so registration order never decides which one wins.
                if (_generators.ContainsKey(typeInfo.SupportDepartmentType))
                {
                    throw new NotSupportedException(
                        $"При инициализации фабрики [{nameof(IDirectionInfoGeneratorFactory)}] произошло " +
                        $"дублирование по департаменту с именем [{typeInfo.SupportDepartmentType.Name}]");
                }

                _generators.Add(typeInfo.SupportDepartmentType, typeInfo);
            }
        }
    }
}
