/*
 * Defines the six document kinds of the FNS Notification flow, codes 1 to 6, each tied through its
 * id to DocFlowType.Notification.
 */
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.TypeIds;


namespace ZalneTro.Departments.FNS.DocFlow.Notification
{
    public sealed class DocumentType : Abstractions.Abstract.DocumentType
    {
        public static readonly DocumentType Notification = new DocumentType("уведомление", 1);
        public static readonly DocumentType Description = new DocumentType("описание", 2);
        /// <summary>
        /// The only entry in this list flagged IsConfirmationOperator.
        /// </summary>
        public static readonly DocumentType DispatchDateConfirmation = new DocumentType("подтверждениеДатыОтправки", 3)
        {
            IsConfirmationOperator = true
        };
        /// <summary>
        /// The only entry in this list flagged IsAlwaysError.
        /// </summary>
        public static readonly DocumentType RefusalNotification = new DocumentType("уведомлениеОбОтказе", 4)
        {
            IsAlwaysError = true
        };
        public static readonly DocumentType AcceptanceQuittance = new DocumentType("квитанцияОПриеме", 5);
        public static readonly DocumentType ReceiptNotice = new DocumentType("извещениеОПолучении", 6);

        /// <summary>
        /// Each id carries DocFlowType.Notification alongside the code, so the same numbers used in
        /// the Representation and Statement lists sit under a different parent.
        /// </summary>
        private DocumentType(string name, int code) : base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.Notification, code)) { }
    }
}
