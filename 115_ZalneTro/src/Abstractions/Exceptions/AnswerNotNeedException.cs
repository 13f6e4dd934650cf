/*
 * Exception for a transaction type that needs no answer. Its message names the transaction, then
 * its document flow and department, which it reads through the regulations extension methods.
 */
using System;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Extensions.Regulations;

namespace ZalneTro.Abstractions.Exceptions
{
    public class AnswerNotNeedException : Exception
    {
        public AnswerNotNeedException(TransactionType transactionType) 
            : base($"Транзакция {transactionType.Name} документооборота {transactionType.GetDocFlowType().Name} департамента {transactionType.GetDepartmentType().Name} не требует ответа!") { }
    }
}
