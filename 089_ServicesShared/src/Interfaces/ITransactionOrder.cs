using System.Collections.Generic;
using Common.Interfaces;
using Services.Shared.Interfaces.Generics;
using ZalneTro.Abstractions.Abstract;

namespace Services.Shared.Interfaces
{
    /// <summary>
    /// Порядок отображения транзакций отдела
    /// </summary>
    public interface ITransactionOrder
    {
        DepartmentType DepartmentType { get; }

        /// <summary>
        /// Transactions in display order; those not listed follow by their code.
        /// </summary>
        ICollection<TransactionType> OrderedTransactions { get; }

        List<T> Order<T>(int docFlowTypeId, ICollection<T> transactions) where T : ITransactionOrderable =>
            TransactionOrderUtils.Order(docFlowTypeId, transactions, OrderedTransactions, DepartmentType);
    }
}
