/*
 * Serves the DeliveryConfirmation transaction of the LetterRpn flow and keeps the inherited
 * default subject, which joins the format version, document name and transaction name with
 * hyphens.
 */
using EdoHandler.Regulations.Interfaces.Handlers.SubjectGenerator;
using ZalneTro.Abstractions.Abstract;


namespace EdoHandler.Regulations.Handlers.SubjectGenerator.RpnSubjectGenerator.Letter
{
    class RpnLetterSubjectGenerator : BaseSubjectGenerator
    {

        /// <summary>
        /// Поддерживаемый тип транзакций данным классом
        /// </summary>
        public override TransactionType SupportTransactionType
        {
            get { return ZalneTro.Departments.RPN.DocFlow.LetterRpn.TransactionType.DeliveryConfirmation; }
        }
    }
}
