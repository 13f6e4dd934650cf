/*
 * Serves the Report transaction of the Stat Report flow with a constant subject. It ignores both
 * arguments, so the version-document-transaction format of the base class is never used here.
 */
using EdoHandler.Regulations.Interfaces.Handlers.SubjectGenerator;
using ZalneTro.Abstractions.Abstract;


namespace EdoHandler.Regulations.Handlers.SubjectGenerator.StatSubjectGenerator.Report
{
    class ReportSubjectGenerator : BaseSubjectGenerator
    {

        /// <summary>
        /// Поддерживаемый тип транзакций данным классом
        /// </summary>
        public override TransactionType SupportTransactionType
        {
            get { return ZalneTro.Departments.CYROVEL.DocFlow.Report.TransactionType.Report; }
        }
        
        public override string GenerateSubject(TransactionType transactionType, DocumentType documentType)
        {
            return "Stat";
        }
    }
}
