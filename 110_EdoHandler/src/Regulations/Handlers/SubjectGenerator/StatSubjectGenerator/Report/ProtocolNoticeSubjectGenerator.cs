using EdoHandler.Regulations.Interfaces.Handlers.SubjectGenerator;
using ZalneTro.Abstractions.Abstract;


namespace EdoHandler.Regulations.Handlers.SubjectGenerator.StatSubjectGenerator.Report
{
    class ProtocolNoticeSubjectGenerator : BaseSubjectGenerator
    {

        /// <summary>
        /// Поддерживаемый тип транзакций данным классом
        /// </summary>
        public override TransactionType SupportTransactionType
        {
            get { return ZalneTro.Departments.CYROVEL.DocFlow.Report.TransactionType.ProtocolNotice; }
        }


        /// <summary>
        /// Формат новой темы
        /// </summary>
        /// <param name="transactionType">Тип транзакции, чтобы узнать формат</param>
        /// <param name="documentType">Тип документа</param>
        /// <returns></returns>
        public override string GenerateSubject(TransactionType transactionType, DocumentType documentType)
        {
            // This subject is fixed and neither the transaction type nor the document type is
            // read. Every protocol notice in this flow gets the same subject.
            return "ReSign: Stat-Protocol";
        }
    }
}
