/*
 * Serves the RequestResult transaction of the ConfirmationOfTheMainEconomicActivity flow. The
 * subject comes unchanged from the Fss base: format version and transaction name joined by a
 * hyphen, with the document type ignored.
 */
using EdoHandler.Regulations.Interfaces.Handlers.SubjectGenerator;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Handlers.SubjectGenerator.FssSubjectGenerator.ConfirmationOfTheMainEconomicActivity
{
    class ProcessingNoticeSubjectGenerator : BaseFssSubjectGenerator
    {

        /// <summary>
        /// Поддерживаемый тип транзакций данным классом
        /// </summary>
        public override TransactionType SupportTransactionType
        {
            get { return ZalneTro.Departments.FSS.DocFlow.ConfirmationOfTheMainEconomicActivity.TransactionType.RequestResult; }
        }
    }
}
