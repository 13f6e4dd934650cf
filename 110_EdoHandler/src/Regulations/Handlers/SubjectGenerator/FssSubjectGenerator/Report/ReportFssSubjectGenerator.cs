/*
 * Serves the Report transaction of the Fss Report flow. Its subject is the inherited Fss one,
 * format version and transaction name joined by a hyphen, with no document type.
 */
using EdoHandler.Regulations.Interfaces.Handlers.SubjectGenerator;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Handlers.SubjectGenerator.FssSubjectGenerator.Report
{
    class ReportFssSubjectGenerator : BaseFssSubjectGenerator
    {

        /// <summary>
        /// Поддерживаемый тип транзакций данным классом
        /// </summary>
        public override TransactionType SupportTransactionType
        {
            get { return ZalneTro.Departments.FSS.DocFlow.Report.TransactionType.Report; }
        }
    }
}
