/*
 * Produces the subject for the Notice transaction of the LetterAgencyFSGS flow and accepts only
 * the two receipt-notice document types.
 */
using EdoHandler.Regulations.Interfaces.Handlers.SubjectGenerator;
using System;
using ZalneTro.Abstractions.Abstract;


namespace EdoHandler.Regulations.Handlers.SubjectGenerator.StatSubjectGenerator.LetterAgencyFSGS
{
    class NoticeSubjectGenerator : BaseSubjectGenerator
    {



        /// <summary>
        /// Поддерживаемый тип транзакций данным классом
        /// </summary>
        public override TransactionType SupportTransactionType
        {
            get { return ZalneTro.Departments.CYROVEL.DocFlow.LetterAgencyFSGS.TransactionType.Notice; }
        }

        /// <summary>
        /// Формат новой темы
        /// </summary>
        /// <param name="transactionType">Тип транзакции, чтобы узнать формат</param>
        /// <param name="documentType">Тип документа</param>
        /// <returns></returns>
        public override string GenerateSubject(TransactionType transactionType, DocumentType documentType)
        {
            // ReceiptNotice and ReceiptNotice2 both map to the same fixed subject. The transaction
            // argument is never read, so the format version plays no part.
            if (documentType.Equals(ZalneTro.Departments.CYROVEL.DocFlow.LetterAgencyFSGS.DocumentType.ReceiptNotice) || documentType.Equals(ZalneTro.Departments.CYROVEL.DocFlow.LetterAgencyFSGS.DocumentType.ReceiptNotice2))
            {
                return "resign: stat-unformal-fsgs";
            }
            else
            {
                // Any other document type is rejected with a NotSupportedException that names it,
                // instead of falling back to the base-class format.
                throw new NotSupportedException($"Неподдерживаемый тип документа {documentType.Name}");
            }
        }
    }
}
