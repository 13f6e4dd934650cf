/*
 * Serves the SignedMessageRequestFSS transaction of the MessageRequest flow. Its subject is the
 * inherited Fss one, format version and transaction name joined by a hyphen, so the document type
 * plays no part.
 */
using EdoHandler.Regulations.Interfaces.Handlers.SubjectGenerator;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Handlers.SubjectGenerator.FssSubjectGenerator.MessageRequest
{
    class MessageRequestFssSubjectGenerator : BaseFssSubjectGenerator
    {

        /// <summary>
        /// Поддерживаемый тип транзакций данным классом
        /// </summary>
        public override TransactionType SupportTransactionType
        {
            get { return ZalneTro.Departments.FSS.DocFlow.MessageRequest.TransactionType.SignedMessageRequestFSS; }
        }

    }
}
