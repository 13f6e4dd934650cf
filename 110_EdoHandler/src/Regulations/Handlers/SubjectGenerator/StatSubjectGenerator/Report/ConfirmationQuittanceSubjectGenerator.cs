using EdoHandler.Regulations.Interfaces.Handlers.SubjectGenerator;
using ZalneTro.Abstractions.Abstract;


namespace EdoHandler.Regulations.Handlers.SubjectGenerator.StatSubjectGenerator.Report
{
    class ConfirmationQuittanceSubjectGenerator : BaseSubjectGenerator
    {

        /// <summary>
        /// Поддерживаемый тип транзакций данным классом
        /// </summary>
        public override TransactionType SupportTransactionType
        {
            get { return ZalneTro.Departments.CYROVEL.DocFlow.Report.TransactionType.ConfirmationQuittance; }
        }


        /// <summary>
        /// Формат новой темы
        /// </summary>
        /// <param name="transactionType">Тип транзакции, чтобы узнать формат</param>
        /// <param name="documentType">Тип документа</param>
        /// <returns></returns>
        public override string GenerateSubject(TransactionType transactionType, DocumentType documentType)
        {
            // This subject is fixed and neither argument is read. The LetterRespondent
            // confirmation generator returns the same text, so only SupportTransactionType tells
            // the two apart.
            return "ReSign: Stat-Confirmation";
        }
    }
}
