using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Interfaces.Factories.Handlers
{
    /// <summary>
    /// Gives the subject of a document by the generator of its transaction type.
    /// </summary>
    public interface ISubjectGeneratorFactories
    {
        string GenerateSubject(TransactionType transactionType, DocumentType documentType);
    }
}
