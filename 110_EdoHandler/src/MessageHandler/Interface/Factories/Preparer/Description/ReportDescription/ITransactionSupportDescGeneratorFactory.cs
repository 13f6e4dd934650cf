using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.Description.ReportDescription
{
    /// <summary>
    /// Gives the report description generator of a transaction type.
    /// </summary>
    public interface ITransactionSupportDescGeneratorFactory
    {
        ITransactionSupportDescGenerator GetGenerator(TransactionType transactionType);
    }
}
