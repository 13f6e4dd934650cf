/*
 * Serves the ResultOfAcceptanceInformationConfirmation transaction of the Fss SickLeave flow. It
 * inherits the Fss subject, format version and transaction name joined by a hyphen, so the
 * document type is not used.
 */
using EdoHandler.Regulations.Interfaces.Handlers.SubjectGenerator;
using ZalneTro.Abstractions.Abstract;


namespace EdoHandler.Regulations.Handlers.SubjectGenerator.FssSubjectGenerator.SickLeave
{
    class ResultOfAcceptanceInformationConfirmationSubjectGenerator : BaseFssSubjectGenerator
    {

        /// <summary>
        /// Поддерживаемый тип транзакций данным классом
        /// </summary>
        public override TransactionType SupportTransactionType
        {
            get { return ZalneTro.Departments.FSS.DocFlow.SickLeave.TransactionType.ResultOfAcceptanceInformationConfirmation; }
        }
    }
}
