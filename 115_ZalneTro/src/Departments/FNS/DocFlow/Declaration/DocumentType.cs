/*
 * Declares the ten document types of the FNS Declaration doc flow as static instances keyed to
 * DocFlowType.Declaration by the private constructor.
 */
using ZalneTro.Abstractions.TypeIds;

namespace ZalneTro.Departments.FNS.DocFlow.Declaration
{
    public sealed class DocumentType : Abstractions.Abstract.DocumentType
    {
        #region Статические поля и методы

        public static readonly DocumentType Declaration = new DocumentType("декларация", 1);

        public static readonly DocumentType Description = new DocumentType("описание", 2);

        public static readonly DocumentType PoA = new DocumentType("доверенность", 3);

        /// <summary>
        /// Flagged IsConfirmationOperator; ConfirmationDeclarationNO requires it and checks its
        /// detached PKCS#7 signature.
        /// </summary>
        public static readonly DocumentType DispatchDateConfirmation =
            new DocumentType("подтверждениеДатыОтправки", 4)
                {IsConfirmationOperator = true};

        /// <summary>
        /// Flagged IsAlwaysError; listed with AcceptanceQuittance under the Random requirement of
        /// the acceptance-result transaction (code 4).
        /// </summary>
        public static readonly DocumentType RefusalNotification = new DocumentType("уведомлениеОбОтказе",
            5)
        {
            IsAlwaysError = true
        };

        public static readonly DocumentType AcceptanceQuittance =
            new DocumentType("квитанцияОПриеме", 6);

        /// <summary>
        /// Flagged IsAlwaysError; listed with EntryNotice under the Random requirement of the
        /// processing-result transaction (code 7).
        /// </summary>
        public static readonly DocumentType ClarificationNotification = new DocumentType("уведомлениеОбУточнении",
            7)
        {
            IsAlwaysError = true
        };

        public static readonly DocumentType EntryNotice = new DocumentType("извещениеОВводе",
            8);

        /// <summary>
        /// Required by NoticeDeclarationNO and by the three hidden outgoing notices.
        /// </summary>
        public static readonly DocumentType ReceiptNotice = new DocumentType("извещениеОПолучении",
            9);

        public static readonly DocumentType Application = new DocumentType("приложение", 10);

        #endregion

        #region Конструкторы

        private DocumentType(string name, int code) : base(name,
            new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.Declaration, code))
        {
        }

        #endregion
    }
}
