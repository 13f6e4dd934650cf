using System.Collections.Generic;
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Models.Documents;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.Description
{
    /// <summary>
    /// Reads the letter description of an unformal transaction.
    /// </summary>
    public interface ILetterDescriptionCreator
    {
        Task<LetterDescription> GetLetterDescription(TransactionType transactionType, IList<IDocumentWithContent> documents);
    }
}
