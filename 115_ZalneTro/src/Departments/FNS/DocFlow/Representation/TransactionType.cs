/*
 * Declares the transactions of the FNS Representation flow, each bound to
 * DocFlowType.Representation by its code and to the documents it must carry from the
 * Representation DocumentType list. Incoming entries that expect a reply name an outgoing answer
 * through AnswerTransactionType. C# runs static initializers in textual order, so every answer is
 * declared above the entry that points to it; reversing a pair would leave AnswerTransactionType
 * null.
 */
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Models.RequiredDocs;
using ZalneTro.Abstractions.TypeIds;


namespace ZalneTro.Departments.FNS.DocFlow.Representation
{
    public sealed class TransactionType : Abstractions.Abstract.TransactionType
    {
        /// <summary>
        /// The only entry here flagged IsFirstTransaction; its two documents are combined with
        /// CheckRequiredDocsType.Or.
        /// </summary>
        public static readonly TransactionType RepresentaionNP = new TransactionType("ПредставлениеНП", 1)
        {
            IsFirstTransaction = true,
            IsOut = true,
            RequiredDocs = new RequiredDocs(CheckRequiredDocsType.Or, new Abstractions.Abstract.DocumentType[] { DocumentType.Representaion, DocumentType.Description })
        };

        public static readonly TransactionType NoticeConfirmationNP = new TransactionType("ИзвещениеПодтверждениеНП", 8)
        {
            IsOut = true,
            IsHideForUser = true,
            RequiredDocs = new RequiredDocs(DocumentType.ReceiptNotice)
        };

        public static readonly TransactionType ConfirmationRepresentaionNO = new TransactionType("ПодтверждениеПредставлениеНО", 7)
        {
            RequiredDocs = new RequiredDocs(DocumentType.DispatchDateConfirmation),
            AnswerTransactionType = NoticeConfirmationNP
        };

        public static readonly TransactionType NoticeRepresentaionNO = new TransactionType("ИзвещениеПредставлениеНО", 2)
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
        /// Pairs the acceptance quittance and the refusal notice under CheckRequiredDocsType.And,
        /// and is the only entry here marked Finished.
        /// </summary>
        public static readonly TransactionType AcceptanceResultRepresentaionNO = new TransactionType("РезультатПриемаПредставлениеНО", 4)
        {
            RequiredDocs = new RequiredDocs(CheckRequiredDocsType.And, new Abstractions.Abstract.DocumentType[] { DocumentType.AcceptanceQuittance, DocumentType.RefusalNotification }),
            AnswerTransactionType = NoticeAcceptanceResultNP,
            Finished = true
        };

        private TransactionType(string name, int code) : base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.Representation, code)) { }
    }
}
