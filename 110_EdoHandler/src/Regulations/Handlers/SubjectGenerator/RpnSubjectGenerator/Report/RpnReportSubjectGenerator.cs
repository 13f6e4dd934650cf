/*
 * Serves the ReportRPN transaction of the Rpn Report flow and keeps the inherited default subject,
 * which joins the format version, document name and transaction name with hyphens.
 */
using EdoHandler.Regulations.Interfaces.Handlers.SubjectGenerator;
using ZalneTro.Abstractions.Abstract;


namespace EdoHandler.Regulations.Handlers.SubjectGenerator.RpnSubjectGenerator.Report
{
    class RpnReportSubjectGenerator : BaseSubjectGenerator
    {

        /// <summary>
        /// Поддерживаемый тип транзакций данным классом
        /// </summary>
        public override TransactionType SupportTransactionType
        {
            get { return ZalneTro.Departments.RPN.DocFlow.Report.TransactionType.ReportRPN; }
        }
    }
}
