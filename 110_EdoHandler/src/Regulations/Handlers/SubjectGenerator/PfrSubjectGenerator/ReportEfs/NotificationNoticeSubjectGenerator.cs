/*
 * Serves the NotificationNotice transaction of the Pfr ReportEfs flow and replaces the default
 * subject with a fixed string. As a result, neither the transaction's format version nor the
 * document type has any effect on the subject.
 */
using EdoHandler.Regulations.Interfaces.Handlers.SubjectGenerator;
using ZalneTro.Abstractions.Abstract;


namespace EdoHandler.Regulations.Handlers.SubjectGenerator.PfrSubjectGenerator.ReportEfs
{
    class NotificationNoticeSubjectGenerator : BaseSubjectGenerator
    {

        /// <summary>
        /// Поддерживаемый тип транзакций данным классом
        /// </summary>
        public override TransactionType SupportTransactionType
        {
            get { return ZalneTro.Departments.PFR.DocFlow.ReportEfs.TransactionType.NotificationNotice; }
        }



        public override string GenerateSubject(TransactionType transactionType, DocumentType documentType)
        {
            return "ReSign: Pension-UOD";
        }
    }
}
