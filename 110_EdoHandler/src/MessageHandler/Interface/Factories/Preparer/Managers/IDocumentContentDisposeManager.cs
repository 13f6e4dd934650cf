using System.Collections.Generic;
using System.Threading.Tasks;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.Managers
{
    /// <summary>
    /// Releases the content of the documents of a transaction.
    /// </summary>
    public interface IDocumentContentDisposeManager
    {
        Task DisposeContentAsync(TransactionType transactionType, IList<IDocumentWithContent> documents);
    }
}
