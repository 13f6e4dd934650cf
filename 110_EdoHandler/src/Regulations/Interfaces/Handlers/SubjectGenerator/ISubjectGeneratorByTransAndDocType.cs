using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Interfaces.Handlers.SubjectGenerator
{
    /// <summary>
    /// Subject generator of one transaction type, as the factory collects it.
    /// </summary>
    public interface ISubjectGeneratorByTransAndDocType : ISubjectGenerator
    {
        TransactionType SupportTransactionType { get; }
    }
}
