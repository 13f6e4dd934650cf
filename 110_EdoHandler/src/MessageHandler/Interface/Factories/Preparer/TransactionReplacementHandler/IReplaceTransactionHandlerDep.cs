using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.TransactionReplacementHandler
{
    /// <summary>
    /// Replace transaction handler of one department, as the factory collects it.
    /// </summary>
    public interface IReplaceTransactionHandlerDep
    {
        DepartmentType SupportDepartmentType { get; }
    }
}
