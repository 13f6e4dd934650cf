using EdoHandler.Regulations.Interfaces.Handlers.DbTransactionAdapter;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Interfaces.Factories.Handlers
{
    /// <summary>
    /// Gives the transaction adapter of a department.
    /// </summary>
    public interface IDbTransactionAdapterFactory
    {
        IDbTransactionAdapter GetAdapter(DepartmentType departmentType);
    }
}
