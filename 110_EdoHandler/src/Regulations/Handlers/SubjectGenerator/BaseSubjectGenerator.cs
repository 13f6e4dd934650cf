/*
 * Base for subject generators: each subclass names the transaction type it serves and may override
 * the subject, which by default joins three parts.
 */
using EdoHandler.Regulations.Interfaces.Handlers.SubjectGenerator;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Handlers.SubjectGenerator
{
    public abstract class BaseSubjectGenerator : ISubjectGeneratorByTransAndDocType
    {
        public abstract TransactionType SupportTransactionType { get; }
        
        
        public virtual string GenerateSubject(TransactionType transactionType, DocumentType documentType)
        {
            // For format version V, document name D and transaction name T, this returns "V-D-T".
            return transactionType.Value.BaseType.FormatVersion + "-" + documentType.Name + "-" + transactionType.Name;
        }
        
    }
}
