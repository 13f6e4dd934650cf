/*
 * Serves the Letter transaction of the LetterRespondent flow with a fixed subject. Both arguments
 * are ignored, so the format version and document type that the base format would use never appear
 * in the result.
 */
using EdoHandler.Regulations.Interfaces.Handlers.SubjectGenerator;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Handlers.SubjectGenerator.StatSubjectGenerator.LetterRespondent
{
    class LetterSubjectGenerator : BaseSubjectGenerator
    {



        /// <summary>
        /// Поддерживаемый тип транзакций данным классом
        /// </summary>
        public override TransactionType SupportTransactionType
        {
            get { return ZalneTro.Departments.CYROVEL.DocFlow.LetterRespondent.TransactionType.Letter; }
        }

        public override string GenerateSubject(TransactionType transactionType, DocumentType documentType)
        {
            return "stat-unformal";
        }
    }
}
