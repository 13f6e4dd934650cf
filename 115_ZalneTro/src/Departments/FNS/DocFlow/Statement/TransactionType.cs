/*
 * Declares the transactions of the FNS Statement flow. It holds the opening transaction, three
 * incoming steps that name an outgoing answer in AnswerTransactionType, and one notice step with
 * no answer. Because static initializers run in textual order, each answer sits above the entry
 * that refers to it.
 */
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Models.RequiredDocs;
using ZalneTro.Abstractions.TypeIds;


namespace ZalneTro.Departments.FNS.DocFlow.Statement
{
    public sealed class TransactionType : Abstractions.Abstract.TransactionType
    {
        public static readonly TransactionType StatementNP = new TransactionType("ЗаявлениеНП", 1)
        {
            IsOut = true,
            IsFirstTransaction = true,
            RequiredDocs = new RequiredDocs(CheckRequiredDocsType.Or, new Abstractions.Abstract.DocumentType[] { DocumentType.Statement, DocumentType.Description })
        };

        /// <summary>
        /// Codes do not follow declaration order: this answer takes 17, and the confirmation step
        /// it answers takes 16.
        /// </summary>
        public static readonly TransactionType NoticeConfirmationNP = new TransactionType("ИзвещениеПодтверждениеНП", 17)
        {
            IsOut = true,
            IsHideForUser = true,
            RequiredDocs = new RequiredDocs(DocumentType.ReceiptNotice)
        };

        public static readonly TransactionType ConfirmationStatementNO = new TransactionType("ПодтверждениеЗаявлениеНО", 16)
        {
            RequiredDocs = new RequiredDocs(DocumentType.DispatchDateConfirmation),
            AnswerTransactionType = NoticeConfirmationNP
        };

        /// <summary>
        /// The only NO step here without an AnswerTransactionType.
        /// </summary>
        public static readonly TransactionType NoticeStatementNO = new TransactionType("ИзвещениеЗаявлениеНО", 2)
        {
            RequiredDocs = new RequiredDocs(DocumentType.ReceiptNotice)
        };

        public static readonly TransactionType NoticeAcceptanceResultNP = new TransactionType("ИзвещениеРезультатПриемаНП", 6)
        {
            IsOut = true,
            IsHideForUser = true,
            RequiredDocs = new RequiredDocs(DocumentType.ReceiptNotice),
        };

        /// <summary>
        /// Unlike its Representation counterpart, this step is not marked Finished; in this flow
        /// only the processing result below carries that flag.
        /// </summary>
        public static readonly TransactionType AcceptanceResultStatementNO = new TransactionType("РезультатПриемаЗаявлениеНО", 4)
        {
            RequiredDocs = new RequiredDocs(CheckRequiredDocsType.And, new Abstractions.Abstract.DocumentType[] { DocumentType.RefusalNotification, DocumentType.AcceptanceQuittance }),
            AnswerTransactionType = NoticeAcceptanceResultNP
        };

        public static readonly TransactionType NoticeProcessingResultNP = new TransactionType("ИзвещениеРезультатОбработкиНП", 9)
        {
            IsOut = true,
            IsHideForUser = true,
            RequiredDocs = new RequiredDocs(DocumentType.ReceiptNotice),
        };

        /// <summary>
        /// Combines the mark message and the refusal-of-mark notice under
        /// CheckRequiredDocsType.And. Its answer is NoticeProcessingResultNP, the third hidden
        /// outgoing notice built on ReceiptNotice.
        /// </summary>
        public static readonly TransactionType ProcessingResultStatemenNO = new TransactionType("РезультатОбработкиЗаявлениеНО", 7)
        {
            RequiredDocs = new RequiredDocs(CheckRequiredDocsType.And, new Abstractions.Abstract.DocumentType[] { DocumentType.AffixingMarkMessage, DocumentType.RefusalCheckingNotification }),
            AnswerTransactionType = NoticeProcessingResultNP,
            Finished = true,
        };

        /// <summary>
        /// Each id carries DocFlowType.Statement, so these codes sit under a different parent from
        /// the Representation transactions that reuse 1, 2, 4 and 6.
        /// </summary>
        private TransactionType(string name, int code) : base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.Statement, code)) { }
    }
}
