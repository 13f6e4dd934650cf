using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Interfaces.Handlers.SubjectGenerator
{
    /// <summary>
    /// Gives the subject of a document of a transaction.
    /// </summary>
    public interface ISubjectGenerator
    {
        string GenerateSubject(TransactionType transactionType, DocumentType documentType);
    }
}
