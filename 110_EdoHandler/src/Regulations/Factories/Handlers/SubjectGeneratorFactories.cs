/*
 * Routes subject generation to a generator chosen by transaction type, while also implementing
 * ISubjectGenerator itself so it can stand in wherever a single subject generator is expected. The
 * constructor indexes each injected ISubjectGeneratorByTransAndDocType by SupportTransactionType.
 * GenerateSubject then looks up that key and forwards both arguments to the selected generator.
 */
using System;
using System.Collections.Generic;
using EdoHandler.Regulations.Interfaces.Factories.Handlers;
using EdoHandler.Regulations.Interfaces.Handlers.SubjectGenerator;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Factories.Handlers
{
    public class SubjectGeneratorFactories : ISubjectGeneratorFactories, ISubjectGenerator
    {
        private readonly IDictionary<TransactionType, ISubjectGenerator> _subjectGenerators;

        public SubjectGeneratorFactories(IEnumerable<ISubjectGeneratorByTransAndDocType> subjectGenerator)
        {
            _subjectGenerators = new Dictionary<TransactionType, ISubjectGenerator>();
            InitFactory(subjectGenerator);
        }

        public string GenerateSubject(TransactionType transactionType, DocumentType documentType)
        {
            if (!_subjectGenerators.ContainsKey(transactionType))
                throw new NotSupportedException($"Запрашиваемый тип транзакции [{transactionType.Name}] и тип документа [{documentType.Name}] в одной связке не найден в фабрике [{nameof(SubjectGeneratorFactories)}]");

            // Only the transaction type selects the generator; documentType plays no part in the
            // lookup and is passed through unchanged for the selected generator to handle.
            return _subjectGenerators[transactionType].GenerateSubject(transactionType, documentType);
        }

        private void InitFactory(IEnumerable<ISubjectGeneratorByTransAndDocType> subjectGenerator)
        {
            foreach (var sGenerator in subjectGenerator)
            {
                // A second generator registered for the same transaction type aborts construction.
                if (_subjectGenerators.ContainsKey(sGenerator.SupportTransactionType))
                    throw new NotSupportedException($"В фабрике [{nameof(SubjectGeneratorFactories)}] попытка повторной регистрации по типу транзакции [{sGenerator.SupportTransactionType.Name}]!");

                _subjectGenerators.Add(sGenerator.SupportTransactionType, sGenerator);
            }
        }
    }
}
