using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.TransactionReplacementHandler
{
    /// <summary>
    /// Gives the replace transaction handler of a department.
    /// </summary>
    public interface IReplaceTransactionHandlerFactory
    {
        IReplaceTransactionHandler GetReplaceTransactionHandler(DepartmentType departmentType);
    }
}
