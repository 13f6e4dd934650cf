using System.Threading.Tasks;
using EdoHandler.MessageHandler.Models;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.TransactionReplacementHandler
{
    /// <summary>
    /// Stores a transaction that replaces an earlier one.
    /// </summary>
    public interface IReplaceTransactionHandler
    {
        Task ReplaceAsync(ReplaceTransactionHandlerParams handlerParams);
    }
}
