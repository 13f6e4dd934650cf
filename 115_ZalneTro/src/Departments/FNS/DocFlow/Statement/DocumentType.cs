/*
 * Defines the nine document kinds of the FNS Statement flow, codes 1 to 9, each with
 * DocFlowType.Statement as the parent of its id. The Statement TransactionType class draws its
 * required documents from here.
 */
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.TypeIds;


namespace ZalneTro.Departments.FNS.DocFlow.Statement
{
    public sealed class DocumentType : Abstractions.Abstract.DocumentType
    {
        public static readonly DocumentType Statement = new DocumentType("заявление", 1);
        public static readonly DocumentType Description = new DocumentType("описание", 2);
        public static readonly DocumentType PoA = new DocumentType("доверенность", 3);
        public static readonly DocumentType DispatchDateConfirmation = new DocumentType("подтверждениеДатыОтправки", 4)
        {
            IsConfirmationOperator = true
        };
        /// <summary>
        /// One of two entries here flagged IsAlwaysError; the other is RefusalCheckingNotification
        /// at code 9.
        /// </summary>
        public static readonly DocumentType RefusalNotification = new DocumentType("уведомлениеОбОтказе", 5)
        {
            IsAlwaysError = true
        };
        public static readonly DocumentType AcceptanceQuittance = new DocumentType("квитанцияОПриеме", 6);
        public static readonly DocumentType ReceiptNotice = new DocumentType("извещениеОПолучении", 7);
        /// <summary>
        /// These last two kinds are the documents required by the processing-result transaction,
        /// ProcessingResultStatemenNO.
        /// </summary>
        public static readonly DocumentType AffixingMarkMessage = new DocumentType("сообщениеОПростОтметки", 8);
        public static readonly DocumentType RefusalCheckingNotification = new DocumentType("уведомлениеОбОтказеОтметки", 9)
        {
            IsAlwaysError = true
        };

        private DocumentType(string name, int code) : base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.Statement, code)) { }
    }
}
