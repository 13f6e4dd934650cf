using System.Collections.Generic;
using System.Threading.Tasks;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentErrorHandlers
{
    /// <summary>
    /// Reads the error messages from the error documents of a transaction.
    /// </summary>
    public interface IDocumentErrorHandler
    {
        Task<IList<string>> GetErrorsInfoByDocumentsAsync(IList<IDocumentWithContent> documents);
    }
}
