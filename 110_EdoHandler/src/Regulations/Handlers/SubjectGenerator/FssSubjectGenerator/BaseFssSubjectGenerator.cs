/*
 * Fss variant of the default subject: it drops the document type name, so version V and
 * transaction T give "V-T".
 */
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Handlers.SubjectGenerator.FssSubjectGenerator
{
    abstract class BaseFssSubjectGenerator : BaseSubjectGenerator
    {
        public override string GenerateSubject(TransactionType transactionType, DocumentType documentType)
        {
            return transactionType.Value.BaseType.FormatVersion + "-" + transactionType.Name;
        }
    }
}
