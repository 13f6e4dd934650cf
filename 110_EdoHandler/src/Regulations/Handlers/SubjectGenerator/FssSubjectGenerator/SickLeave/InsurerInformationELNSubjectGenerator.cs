/*
 * Serves the InsurerInformationELN transaction of the Fss SickLeave flow and keeps the inherited
 * Fss subject, which is the format version and transaction name joined by a hyphen, with no
 * document type.
 */
using EdoHandler.Regulations.Interfaces.Handlers.SubjectGenerator;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Handlers.SubjectGenerator.FssSubjectGenerator.SickLeave
{
    class InsurerInformationELNSubjectGenerator : BaseFssSubjectGenerator
    {

        /// <summary>
        /// Поддерживаемый тип транзакций данным классом
        /// </summary>
        public override TransactionType SupportTransactionType
        {
            get { return ZalneTro.Departments.FSS.DocFlow.SickLeave.TransactionType.InsurerInformationELN; }
        }
    }
}
