using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.Description.ReportDescription
{
    /// <summary>
    /// Builds the report data of the description of one transaction type.
    /// </summary>
    public interface ITransactionSupportDescGenerator
    {
        TransactionType SupportTransactionType { get; }

        object GenerateData(IContainer container, Dictionary mainDicDoc);
    }
}
