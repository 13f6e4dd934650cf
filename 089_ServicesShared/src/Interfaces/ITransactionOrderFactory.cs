using ZalneTro.Abstractions.Abstract;

namespace Services.Shared.Interfaces
{
    /// <summary>
    /// Порядок транзакций для отдела
    /// </summary>
    public interface ITransactionOrderFactory
    {
        ITransactionOrder GetTransactionOrder(DepartmentType departmentType);
    }
}
