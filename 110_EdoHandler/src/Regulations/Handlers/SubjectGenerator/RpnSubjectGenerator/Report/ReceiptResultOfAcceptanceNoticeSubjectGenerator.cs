/*
 * Serves the ReceiptResultOfAcceptanceNotice transaction of the Rpn Report flow and keeps the base
 * subject, which is the format version, document name and transaction name separated by hyphens.
 */
using EdoHandler.Regulations.Interfaces.Handlers.SubjectGenerator;
using ZalneTro.Abstractions.Abstract;


namespace EdoHandler.Regulations.Handlers.SubjectGenerator.RpnSubjectGenerator.Report
{
    class ReceiptResultOfAcceptanceNoticeSubjectGenerator : BaseSubjectGenerator
    {

        /// <summary>
        /// Поддерживаемый тип транзакций данным классом
        /// </summary>
        public override TransactionType SupportTransactionType
        {
            get { return ZalneTro.Departments.RPN.DocFlow.Report.TransactionType.ReceiptResultOfAcceptanceNotice; }
        }
    }
}
