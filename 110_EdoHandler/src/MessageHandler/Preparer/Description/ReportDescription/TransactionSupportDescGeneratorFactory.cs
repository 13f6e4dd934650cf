/*
 * Indexes the injected support-description generators by the transaction type each one reports and
 * hands out the generator registered for a requested type. The table is filled once in the
 * constructor and only read afterwards.
 */
using System;
using System.Collections.Generic;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Description.ReportDescription;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Extensions.Regulations;

namespace EdoHandler.MessageHandler.Preparer.Description.ReportDescription
{
    internal class TransactionSupportDescGeneratorFactory : ITransactionSupportDescGeneratorFactory
    {
        /// <summary>
        /// Maps each transaction type to exactly one generator; lookups rely on TransactionType's
        /// equality and hash code.
        /// </summary>
        private readonly IDictionary<TransactionType, ITransactionSupportDescGenerator> _repSupDataGenerators;
        public TransactionSupportDescGeneratorFactory(IEnumerable<ITransactionSupportDescGenerator> repSubDataGenerators)
        {
            _repSupDataGenerators = new Dictionary<TransactionType, ITransactionSupportDescGenerator>();
            InitFactory(repSubDataGenerators);
        }

        public ITransactionSupportDescGenerator GetGenerator(TransactionType transactionType)
        {
            // An unregistered type throws NotSupportedException naming the type instead of
            // returning null, so callers need no null check.
            if (!_repSupDataGenerators.ContainsKey(transactionType))
                throw new NotSupportedException($"Из фабрики с именем [{nameof(ITransactionSupportDescGenerator)}] был запрошено значение по ключу [{transactionType.Name}]");

            return _repSupDataGenerators[transactionType];
        }

        private void InitFactory(IEnumerable<ITransactionSupportDescGenerator> repSubDataGenerators)
        {
            foreach (var generator in repSubDataGenerators)
            {
                // A duplicate stops construction with NotSupportedException, so two generators can
                // never silently share one transaction type.
                if (_repSupDataGenerators.ContainsKey(generator.SupportTransactionType))
                    throw new NotSupportedException($"При инициализации фабрики [{nameof(ITransactionSupportDescGeneratorFactory)}] произошло дублирование по транзакции с именем [{generator.SupportTransactionType.Name}]");

                _repSupDataGenerators.Add(generator.SupportTransactionType, generator);
            }
        }
    }
}
