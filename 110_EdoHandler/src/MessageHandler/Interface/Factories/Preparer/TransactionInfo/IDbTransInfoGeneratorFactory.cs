using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.TransactionInfo
{
    /// <summary>
    /// Gives the transaction data generator of a department.
    /// </summary>
    public interface IDbTransInfoGeneratorFactory
    {
        IDbTransInfoGenerator GetTransInfoGenerator(DepartmentType departmentType);
    }
}
