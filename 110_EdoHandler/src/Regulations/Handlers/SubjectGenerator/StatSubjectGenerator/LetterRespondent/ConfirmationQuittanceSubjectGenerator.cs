using EdoHandler.Regulations.Interfaces.Handlers.SubjectGenerator;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Handlers.SubjectGenerator.StatSubjectGenerator.LetterRespondent
{
    class ConfirmationQuittanceSubjectGenerator : BaseSubjectGenerator
    {



        /// <summary>
        /// Поддерживаемый тип транзакций данным классом
        /// </summary>
        public override TransactionType SupportTransactionType
        {
            get { return ZalneTro.Departments.CYROVEL.DocFlow.LetterRespondent.TransactionType.ConfirmationQuittance; }
        }


        /// <summary>
        /// Формат новой темы
        /// </summary>
        /// <param name="transactionType">Тип транзакции, чтобы узнать формат</param>
        /// <param name="documentType">Тип документа</param>
        /// <returns></returns>
        public override string GenerateSubject(TransactionType transactionType, DocumentType documentType)
        {
            // This subject is fixed and matches the Report confirmation generator exactly. Only
            // SupportTransactionType distinguishes the two, not the subject text.
            return "ReSign: Stat-Confirmation";
        }
    }
}
