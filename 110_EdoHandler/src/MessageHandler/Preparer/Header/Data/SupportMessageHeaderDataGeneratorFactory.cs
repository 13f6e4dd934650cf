/*
 * Indexes every injected header data generator by the department it serves and returns the one
 * registered for a requested department. Two generators claiming the same department make
 * construction fail. Asking for an unregistered department throws NotSupportedException instead of
 * returning null.
 */
using System;
using System.Collections.Generic;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Header.Data;
using EdoHandler.Regulations.JetBrains.Annotations;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Preparer.Header.Data
{
    internal class SupportMessageHeaderDataGeneratorFactory : ISupportMessageHeaderDataGeneratorFactory
    {
        private readonly IDictionary<DepartmentType, ISupportMessageHeaderDataGenerator>
            _supMessageHeaderGenerators;

        public SupportMessageHeaderDataGeneratorFactory(
            IEnumerable<ISupportMessageHeaderDataGenerator> supMessageHeaderGenerators)
        {
            // The dictionary must exist before InitFactory fills it.
            _supMessageHeaderGenerators = new Dictionary<DepartmentType, ISupportMessageHeaderDataGenerator>();

            InitFactory(supMessageHeaderGenerators);
        }

        public ISupportMessageHeaderDataGenerator GetGenerator(DepartmentType departType)
        {
            // A missing department raises NotSupportedException with the department name in the
            // message, rather than the dictionary's KeyNotFoundException.
            if (!_supMessageHeaderGenerators.ContainsKey(departType))
                throw new NotSupportedException(
                    $"Из фабрики с именем [{nameof(ISupportMessageHeaderDataGenerator)}] был запрошено значение "
                    + $"по ключу [{departType.Name}]");
            return _supMessageHeaderGenerators[departType];
        }

        private void InitFactory(IEnumerable<ISupportMessageHeaderDataGenerator> supMessageHeaderGenerators)
        {
            foreach (var generator in supMessageHeaderGenerators)
            {
                // A duplicate SupportDepartType throws during construction, so the factory cannot
                // be built with two generators for one department.
                if (_supMessageHeaderGenerators.ContainsKey(generator.SupportDepartType))
                    throw new NotSupportedException(
                        $"При инициализации фабрики [{nameof(ISupportMessageHeaderDataGenerator)}] произошло "
                        + $"дублирование по транзакции с именем [{generator.SupportDepartType.Name}]");

                _supMessageHeaderGenerators.Add(generator.SupportDepartType, generator);
            }
        }
    }
}
