/*
 * Collects every injected IReindexer once, at construction, keyed by the department it reports,
 * and returns the one matching a requested department. If two reindexers report the same
 * department, the factory cannot be built. A department with no reindexer fails only when it is
 * looked up, with NotSupportedReindexationException.
 */
using EdoHandler.MessageHandler.Exceptions;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Reindexation;
using System;
using System.Collections.Generic;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Preparer.Reindexation
{
    internal class ReindexerFactory : IReindexerFactory
    {
        /// <summary>
        /// Filled only by InitFactory during construction and only read afterwards.
        /// </summary>
        private readonly IDictionary<DepartmentType, IReindexer> _reindexers;

        public ReindexerFactory(IEnumerable<IReindexer> reindexers)
        {
            _reindexers = new Dictionary<DepartmentType, IReindexer>();
            InitFactory(reindexers);
        }

        /// <summary>
        ///     Возвращает реиндексатор по типу департамента
        /// </summary>
        /// <param name="departmentType">Тип департамента</param>
        public IReindexer GetReindexer(DepartmentType departmentType)
        {
            // Checks the key explicitly so that a missing department produces this exception type,
            // with the department's Name in the message, instead of KeyNotFoundException.
            if (!_reindexers.ContainsKey(departmentType))
                throw new NotSupportedReindexationException(
                    $"Не найден реиндексатор в фабрике [{nameof(IReindexerFactory)}] по департаменту с именем [{departmentType.Name}]");

            return _reindexers[departmentType];
        }
        
        private void InitFactory(IEnumerable<IReindexer> reindexers)
        {
            foreach (var reindexer in reindexers)
            {
                // Dictionary.Add would also reject a duplicate key. Checking first gives a message
                // that names the conflicting department.
                if (_reindexers.ContainsKey(reindexer.DepartamentType))
                    throw new NotSupportedException(
                        $"При инициализации фабрики [{nameof(IReindexerFactory)}] произошло дублирование по департаменту с именем [{reindexer.DepartamentType.Name}]");

                _reindexers.Add(reindexer.DepartamentType, reindexer);
            }
        }
    }
}
