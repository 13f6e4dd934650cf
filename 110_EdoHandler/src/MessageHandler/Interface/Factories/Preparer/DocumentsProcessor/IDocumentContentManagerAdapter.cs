using System.IO;
using System.Threading.Tasks;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Models;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor
{
    /// <summary>
    /// Gives the readable content of container documents, unpacked by their transaction type.
    /// </summary>
    public interface IDocumentContentManagerAdapter
    {
        Task<Stream> GetStreamAsync(TransactionType transactionType, IDocumentWithContent document);

        Task<StreamWithName> GetStreamWithNameAsync(TransactionType transactionType, IDocumentWithContent document);

        Task<StreamWithName> GetStreamWithNameAsync(TransactionType transactionType, DocumentType documentType, Stream content);

        Task<Stream> GetDetachStreamAsync(TransactionType transactionType, DocumentType documentType, Stream content);
    }
}
