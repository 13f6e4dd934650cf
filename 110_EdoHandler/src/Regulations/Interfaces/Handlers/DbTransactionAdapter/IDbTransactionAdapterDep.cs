using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Interfaces.Handlers.DbTransactionAdapter
{
    /// <summary>
    /// Transaction adapter of one department, as the factory collects it.
    /// </summary>
    public interface IDbTransactionAdapterDep : IDbTransactionAdapter
    {
        DepartmentType SupportDepartmentType { get; }
    }
}
