/*
 * Declares the document types of the FNS AppealNP doc flow as static instances keyed to
 * DocFlowType.AppealNP by the private constructor.
 */
using ZalneTro.Abstractions.TypeIds;

namespace ZalneTro.Departments.FNS.DocFlow.AppealNP
{
    public sealed class DocumentType : Abstractions.Abstract.DocumentType
    {
        #region Статические поля и методы

        /// <summary>
        /// Together with Description, required by the opening AppealNP transaction.
        /// </summary>
        public static readonly DocumentType Appeal = new DocumentType("обращение", 1);

        public static readonly DocumentType Description = new DocumentType("описание", 2);

        public static readonly DocumentType Application = new DocumentType("приложение", 3);

        public static readonly DocumentType PoA = new DocumentType("доверенность", 4);

        /// <summary>
        /// Flagged IsConfirmationOperator and required by ConfirmationAppealNO, the transaction
        /// that finishes the flow.
        /// </summary>
        public static readonly DocumentType DispatchDateConfirmation =
            new DocumentType("подтверждениеДатыОтправки", 5)
                {IsConfirmationOperator = true};

        /// <summary>
        /// Required by all three notice transactions: NoticeAppealNO, NoticeResultAdmissionNP and
        /// NoticeConfirmationNP.
        /// </summary>
        public static readonly DocumentType ReceiptNotice = new DocumentType("извещениеОПолучении",
            6);

        /// <summary>
        /// Flagged IsAlwaysError; ResultAdmissionLetterNO requires it.
        /// </summary>
        public static readonly DocumentType RefusalNotification = new DocumentType("уведомлениеОбОтказе",
            7)
        {
            IsAlwaysError = true
        };

        public static readonly DocumentType ReceiptDateConfirmation =
            new DocumentType("подтверждениеДатыПолучения", 8);

        #endregion

        #region Конструкторы

        private DocumentType(string name, int code) : base(name,
            new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.AppealNP, code))
        {
        }

        #endregion
    }
}
