/*
 * Chooses the creator of second-document data for a doc flow and transaction type from the
 * creators supplied by dependency injection.
 */
using System.Collections.Generic;
using System.Linq;
using Services.Shared.Interfaces.Generics;
using ZalneTro.Abstractions.Abstract;

namespace Services.Shared
{
    /// <summary>
    /// Первый из зарегистрированных создателей данных второго документа, что поддерживает документооборот и транзакцию
    /// </summary>
    public class AdditionalDocInfoCreatorFactory : IAdditionalDocInfoCreatorFactory
    {
        private readonly IEnumerable<IAdditionalDocInfoCreator> _creators;

        public AdditionalDocInfoCreatorFactory(IEnumerable<IAdditionalDocInfoCreator> creators)
        {
            _creators = creators;
        }

        /// <summary>
        /// FirstOrDefault checks creators in enumeration order and stops at the first match, so the
        /// earlier of two matching creators wins; with none, null is returned.
        /// </summary>
        public IAdditionalDocInfoCreator GetCreatorAdditionalDocInfoParams(DocFlowType docFlowType, TransactionType transactionType) =>
            _creators.FirstOrDefault(q => q.IsSupported(docFlowType, transactionType));
    }
}
