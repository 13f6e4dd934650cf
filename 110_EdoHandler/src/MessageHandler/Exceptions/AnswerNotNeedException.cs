/*
 * Signals that a transaction type needs no answer. The message names the transaction it was given.
 */
using System;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Exceptions
{
    public class AnswerNotNeedException : Exception
    {
        public AnswerNotNeedException(TransactionType transaction)
            : base($"Транзакция {transaction} не требует ответа!")
        {
        }
    }
}
