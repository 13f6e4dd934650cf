/*
 * Exception for a missing transaction; constructors differ only in how the message is built.
 */
using Common.Interfaces.Exceptions;

namespace CommonHandler.Interface.Exception
{
    /// <summary>
    ///     Исключение для транзакций
    /// </summary>
    public class TransactionNotFoundException : WebModuleSystemException
    {
        public TransactionNotFoundException(string message) : base(message)
        {
        }

        public TransactionNotFoundException(long transId) : base($"Транзакция с id [{transId}] не найдена в БД!")
        {
        }

        /// <summary>
        /// For lookups scoped to a flow: the text covers both an absent transaction and one not
        /// belonging to flow docFlowId.
        /// </summary>
        public TransactionNotFoundException(long docFlowId, long transId) :
            base($"Транзакция с id [{transId}] не найдена в БД " +
                 $"либо она не принадлежит документообороту с id [{docFlowId}]!")
        {
        }

        public TransactionNotFoundException(string message, System.Exception innerException) : base(message, innerException)
        {
        }
    }
}
