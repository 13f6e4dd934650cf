/*
 * Serves the ReceiptNonDeliveryNotice transaction of the Pfr ReportEfs flow. It returns a constant
 * subject instead of the hyphen-joined default, so the transaction and document type arguments are
 * never read.
 */
using EdoHandler.Regulations.Interfaces.Handlers.SubjectGenerator;
using ZalneTro.Abstractions.Abstract;


namespace EdoHandler.Regulations.Handlers.SubjectGenerator.PfrSubjectGenerator.ReportEfs
{
    class ReceiptNonDeliveryNoticeSubjectGenerator : BaseSubjectGenerator
    {

        /// <summary>
        /// Поддерживаемый тип транзакций данным классом
        /// </summary>
        public override TransactionType SupportTransactionType
        {
            get { return ZalneTro.Departments.PFR.DocFlow.ReportEfs.TransactionType.ReceiptNonDeliveryNotice; }
        }



        public override string GenerateSubject(TransactionType transactionType, DocumentType documentType)
        {
            return "Resign: Pension-Error-Notification";
        }
    }
}
