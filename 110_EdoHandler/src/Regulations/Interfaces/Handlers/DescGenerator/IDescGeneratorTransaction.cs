using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Interfaces.Handlers.DescGenerator
{
    /// <summary>
    /// Description generator of one transaction type, as the factory collects it.
    /// </summary>
    public interface IDescGeneratorTransaction : IDescFileInfoGenerator
    {
        TransactionType SupportTransactionType { get; }
    }
}
