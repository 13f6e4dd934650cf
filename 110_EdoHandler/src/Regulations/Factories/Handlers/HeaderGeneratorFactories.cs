/*
 * Resolves the message-header generator for a department from the IMessageHeaderGeneratorDep
 * implementations injected at construction. InitDic registers each one under its
 * SupportDepartmentType. Despite its name, CreateGenerator builds nothing: it returns the instance
 * stored for that key, so callers share one generator per department.
 */
using System;
using System.Collections.Generic;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Interfaces.Handlers.HeaderGenerator;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Factories.Handlers
{
    public class HeaderGeneratorFactories : IHeaderGeneratorFactories
    {
        private readonly Dictionary<DepartmentType, IMessageHeaderGenerator> _generators;

        public HeaderGeneratorFactories(IEnumerable<IMessageHeaderGeneratorDep> generatorsImpl)
        {
            _generators = new Dictionary<DepartmentType, IMessageHeaderGenerator>();
            InitDic(generatorsImpl);
        }

        public IMessageHeaderGenerator CreateGenerator(DepartmentType departmentType)
        {
            if (!_generators.ContainsKey(departmentType))
                throw new NotSupportedException($"Переданный тип департамента пока не поддерживает генерацию хедеров {departmentType.Name}");

            return _generators[departmentType];
        }

        private void InitDic(IEnumerable<IMessageHeaderGeneratorDep> generatorsImpl)
        {
            foreach (var impl in generatorsImpl)
            {
                // A duplicate department here raises a plain Exception, not the
                // NotSupportedException used on the lookup path, so catch blocks around
                // construction and lookup must allow for both types.
                if (_generators.ContainsKey(impl.SupportDepartmentType))
                    throw new Exception($"Департамент с типом [{impl.SupportDepartmentType.Name}] уже добавлен в фабрику HeaderGeneratorFactories");

                _generators.Add(impl.SupportDepartmentType, impl);
            }
        }
    }
}
