/*
 * Selects the file-description generator for a transaction type. Unlike the department-keyed
 * factories beside it, this one indexes the injected IDescGeneratorTransaction implementations by
 * SupportTransactionType. The table is built once in the constructor, and GetGenerator afterwards
 * only reads it, returning the same generator instance for repeated requests.
 */
using System;
using System.Collections.Generic;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Interfaces.Handlers.DescGenerator;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Factories.Handlers
{
    public class DescGeneratorFactories : IDescFileInfoGeneratorFactory
    {
        private readonly IDictionary<TransactionType, IDescFileInfoGenerator> _descGenerators;

        public DescGeneratorFactories(IEnumerable<IDescGeneratorTransaction> descGeneratorTransactions)
        {
            _descGenerators = new Dictionary<TransactionType, IDescFileInfoGenerator>();
            InitFactory(descGeneratorTransactions);
        }

        public IDescFileInfoGenerator GetGenerator(TransactionType transaction)
        {
            // A transaction type with no registered generator throws NotSupportedException, and
            // the message names the interface rather than this class.
            if (!_descGenerators.ContainsKey(transaction))
                throw new NotSupportedException($"Из фабрики с именем [{nameof(IDescFileInfoGeneratorFactory)}] был запрошено значение по ключу [{transaction.Name}]");

            return _descGenerators[transaction];
        }

        private void InitFactory(IEnumerable<IDescGeneratorTransaction> descGeneratorTransactions)
        {
            foreach (var descGeneratorTransaction in descGeneratorTransactions)
            {
                // A second generator claiming an already registered transaction type aborts
                // construction, so the factory is never left with two candidates for one key.
                if (_descGenerators.ContainsKey(descGeneratorTransaction.SupportTransactionType))
                    throw new NotSupportedException($"При инициализации фабрики [{nameof(IDescFileInfoGeneratorFactory)}] произошло дублирование по транзакции с именем [{descGeneratorTransaction.SupportTransactionType.Name}]");

                _descGenerators.Add(descGeneratorTransaction.SupportTransactionType, descGeneratorTransaction);
            }
        }
    }
}
