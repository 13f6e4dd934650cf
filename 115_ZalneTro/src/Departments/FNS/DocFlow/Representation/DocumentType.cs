/*
 * Defines the eight document kinds of the FNS Representation flow, codes 1 to 8, each with
 * DocFlowType.Representation as the parent of its id. The Representation TransactionType class
 * takes its required documents from these entries.
 */
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.TypeIds;


namespace ZalneTro.Departments.FNS.DocFlow.Representation
{

    public sealed class DocumentType : Abstractions.Abstract.DocumentType
    {
        /// <summary>
        /// The field name is spelled Representaion, and the transaction list refers to it by that
        /// exact name.
        /// </summary>
        public static readonly DocumentType Representaion = new DocumentType("представление", 1);
        public static readonly DocumentType Description = new DocumentType("описание", 2);
        public static readonly DocumentType Application = new DocumentType("приложение", 3);
        public static readonly DocumentType PoA = new DocumentType("доверенность", 4);
        /// <summary>
        /// Carries the same flag as in the Notification list, but under a different code: the
        /// confirmation is 5 here and 3 there, so codes cannot be copied from one flow to another.
        /// </summary>
        public static readonly DocumentType DispatchDateConfirmation = new DocumentType("подтверждениеДатыОтправки", 5)
        {
            IsConfirmationOperator = true
        };
        public static readonly DocumentType AcceptanceQuittance = new DocumentType("квитанцияОПриеме", 6);
        public static readonly DocumentType RefusalNotification = new DocumentType("уведомлениеОбОтказе", 7)
        {
            IsAlwaysError = true
        };
        public static readonly DocumentType ReceiptNotice = new DocumentType("извещениеОПолучении", 8);

        private DocumentType(string name, int code) : base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.Representation, code)) { }
    }
}
