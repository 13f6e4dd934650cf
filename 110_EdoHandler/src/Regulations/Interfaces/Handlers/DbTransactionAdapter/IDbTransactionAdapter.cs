/*
 * A new transaction is added from a TransInfo with its format check result and yields a long id,
 * which the id-based overloads take; the other overloads find a transaction by doc flow id and
 * transaction type instead.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.Interfaces.Enums;
using Common.Interfaces.Models.Common;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using EdoHandler.Regulations.Models.DbTransAdapterInfo;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Interfaces.Handlers.DbTransactionAdapter
{
    /// <summary>
    /// Writes the transactions of one department to the main database.
    /// </summary>
    public interface IDbTransactionAdapter
    {
        Task<long> AddNewTransInfoAsync(TransInfo transInfo, IMkResultAdapter mkResult, string boxName, string messageId);

        /// <summary>
        /// Links an answer to its parent by their transaction types within one doc flow; the next
        /// overload links them by ids.
        /// </summary>
        Task AppendTransByAnswer(string docFlowId, TransactionType transactionType, TransactionType answerTransactionType);

        Task AppendTransByAnswerAsync(long parentTransactionId, long answerTransactionId);

        Task UpdateTransState(long transactionId, DocFlowState state);

        Task AppendTransMessage(string docFlowId, TransactionType transactionType, List<MessageInfo> messageInfo);

        Task AppendTransMessage(long transactionId, List<MessageInfo> messageInfo);
    }
}
