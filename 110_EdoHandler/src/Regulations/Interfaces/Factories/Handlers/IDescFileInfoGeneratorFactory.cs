using EdoHandler.Regulations.Interfaces.Handlers.DescGenerator;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Interfaces.Factories.Handlers
{
    /// <summary>
    /// Gives the description generator of a transaction type.
    /// </summary>
    public interface IDescFileInfoGeneratorFactory
    {
        IDescFileInfoGenerator GetGenerator(TransactionType transaction);
    }
}
