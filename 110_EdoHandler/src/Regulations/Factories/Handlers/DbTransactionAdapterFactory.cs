/*
 * Maps each department type to the one transaction adapter registered for it and returns that
 * adapter by key. The dictionary is filled once in the constructor from the injected
 * IDbTransactionAdapterDep set and is only read afterwards, so every GetAdapter call for a
 * department yields the same instance.
 */
using System;
using System.Collections.Generic;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Interfaces.Handlers.DbTransactionAdapter;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Factories.Handlers
{
    public class DbTransactionAdapterFactory : IDbTransactionAdapterFactory
    {
        private readonly IDictionary<DepartmentType, IDbTransactionAdapter> _dbTransactionAdapters;

        public DbTransactionAdapterFactory(IEnumerable<IDbTransactionAdapterDep> dbTransactionAdapterDep)
        {
            _dbTransactionAdapters = new Dictionary<DepartmentType, IDbTransactionAdapter>();

            InitFactory(dbTransactionAdapterDep);
        }

        public IDbTransactionAdapter GetAdapter(DepartmentType departmentType)
        {
            // An unregistered department is reported as NotSupportedException rather than the
            // dictionary's KeyNotFoundException. This includes every department when no adapters
            // were injected.
            if (!_dbTransactionAdapters.ContainsKey(departmentType))
                throw new NotSupportedException($"Попытка получить значение из фабрики [{nameof(DbTransactionAdapterFactory)}] по ключу [{departmentType.Name}], который не представлен!");

            return _dbTransactionAdapters[departmentType];
        }

        private void InitFactory(IEnumerable<IDbTransactionAdapterDep> dbTransactionAdapterDep)
        {
            foreach (var dtaDep in dbTransactionAdapterDep)
            {
                // Rejecting a repeated department keeps the mapping one-to-one.
                if (_dbTransactionAdapters.ContainsKey(dtaDep.SupportDepartmentType))
                    throw new NotSupportedException($"Попытка повторного добавления данных в фабрике [{nameof(DbTransactionAdapterFactory)}] со значением [{dtaDep.SupportDepartmentType.Name}]");

                _dbTransactionAdapters.Add(dtaDep.SupportDepartmentType, dtaDep);
            }
        }
    }
}
