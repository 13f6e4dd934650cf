using System.Threading.Tasks;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;

namespace EdoHandler.MessageHandler.Preparer
{
    /// <summary>
    /// Replaces the document contents of the transactions that need it before they are read.
    /// </summary>
    public interface ITransactionDocumentsContentReplaceService
    {
        bool IsSupported(TransactionType transaction);

        Task<IContainer> Replace(IContainer container, string docFlowId);
    }
}
