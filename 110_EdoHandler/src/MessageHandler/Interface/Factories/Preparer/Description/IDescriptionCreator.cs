using System.Collections.Generic;
using System.Threading.Tasks;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.Description
{
    /// <summary>
    /// Gives the description of the documents of a transaction.
    /// </summary>
    public interface IDescriptionCreator
    {
        Task<string> CreateDescription(TransactionType transactionType, Dictionary dictionary, IList<IDocumentWithContent> documents, string defaultValue = null);

        Task<string> CreateDescription(TransactionType transactionType, Dictionary dictionary, IDocumentWithContent document, string defaultValue = null);
    }
}
