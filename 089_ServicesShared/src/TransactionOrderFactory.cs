using System;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using Services.Shared.Interfaces;
using ZalneTro.Abstractions.Abstract;

namespace Services.Shared
{
    /// <summary>
    /// Порядок транзакций, зарегистрированный для отдела, иначе общий порядок без отдела
    /// </summary>
    public class TransactionOrderFactory : ITransactionOrderFactory
    {
        private readonly IServiceProvider _serviceProvider;

        public TransactionOrderFactory(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        public ITransactionOrder GetTransactionOrder(DepartmentType departmentType)
        {
            // The orders are scoped, so they are taken from a scope of their own; they hold no state.
            using var scope = _serviceProvider.CreateScope();
            var orders = scope.ServiceProvider.GetServices<ITransactionOrder>().ToList();
            return orders.LastOrDefault(q => Equals(q.DepartmentType, departmentType))
                   ?? orders.Last(q => q.DepartmentType == null);
        }
    }
}
