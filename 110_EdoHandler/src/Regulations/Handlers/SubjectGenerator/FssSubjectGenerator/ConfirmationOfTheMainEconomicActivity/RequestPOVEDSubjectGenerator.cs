/*
 * Serves the RequestPOVED transaction of the ConfirmationOfTheMainEconomicActivity flow. It
 * inherits the Fss subject, which is the format version and transaction name joined by a hyphen,
 * so the document type has no effect.
 */
using EdoHandler.Regulations.Interfaces.Handlers.SubjectGenerator;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Handlers.SubjectGenerator.FssSubjectGenerator.ConfirmationOfTheMainEconomicActivity
{
    class RequestPOVEDSubjectGenerator : BaseFssSubjectGenerator
    {

        /// <summary>
        /// Поддерживаемый тип транзакций данным классом
        /// </summary>
        public override TransactionType SupportTransactionType
        {
            get { return ZalneTro.Departments.FSS.DocFlow.ConfirmationOfTheMainEconomicActivity.TransactionType.RequestPOVED; }
        }
    }
}
