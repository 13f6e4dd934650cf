using System.Collections.Generic;
using Services.Shared.Interfaces;
using ZalneTro.Abstractions.Abstract;

namespace Services.Shared
{
    /// <summary>
    /// Порядок транзакций для отдела без своего порядка: по коду транзакции
    /// </summary>
    public class TransactionOrderBase : ITransactionOrder
    {
        public virtual DepartmentType DepartmentType => null;

        public virtual ICollection<TransactionType> OrderedTransactions => new List<TransactionType>();
    }
}
