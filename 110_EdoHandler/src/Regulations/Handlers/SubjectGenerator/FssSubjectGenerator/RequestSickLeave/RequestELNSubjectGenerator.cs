/*
 * Serves the RequestELN transaction of the RequestSickLeave flow and inherits the Fss subject,
 * which is the format version and transaction name joined by a hyphen, without the document type.
 */
using EdoHandler.Regulations.Interfaces.Handlers.SubjectGenerator;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Handlers.SubjectGenerator.FssSubjectGenerator.RequestSickLeave
{
    class RequestELNSubjectGenerator : BaseFssSubjectGenerator
    {

        /// <summary>
        /// Поддерживаемый тип транзакций данным классом
        /// </summary>
        public override TransactionType SupportTransactionType
        {
            get { return ZalneTro.Departments.FSS.DocFlow.RequestSickLeave.TransactionType.RequestELN; }
        }
    }
}
