using System.Collections.Generic;
using System.Linq;
using Common.Interfaces;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Extensions.Regulations;

namespace Services.Shared.Interfaces.Generics
{
    /// <summary>
    /// Общий порядок транзакций: сначала перечисленные в порядке списка, затем остальные по коду
    /// </summary>
    public static class TransactionOrderUtils
    {
        public static List<T> Order<T>(int docFlowTypeId, ICollection<T> transactions,
            ICollection<TransactionType> orderedTransactions, DepartmentType departmentType) where T : ITransactionOrderable
        {
            // Only the listed transactions of this doc flow type take part; the position in the list gives the rank.
            var ranks = (orderedTransactions ?? new List<TransactionType>())
                .Where(q => departmentType != null && q.GetDocFlowType().GetCode() == docFlowTypeId && Equals(q.GetDepartmentType(), departmentType))
                .Select((q, i) => (Code: q.GetCode(), Rank: i))
                .GroupBy(q => q.Code)
                .ToDictionary(q => q.Key, q => q.First().Rank);

            return transactions
                .OrderBy(q => ranks.TryGetValue(q.TransCode, out var rank) ? rank : int.MaxValue)
                .ThenBy(q => q.TransCode)
                .ToList();
        }
    }
}
