/*
 * Builds the transaction types of the FNS AppealNP doc flow in a static constructor. The outgoing
 * AppealNP opens the flow, and steps 2, 4 and 10 are not marked IsOut. Results 4 and 10 name
 * hidden outgoing notices, 6 and 11, as AnswerTransactionType. ConfirmationAppealNO (code 10) is
 * the one marked Finished.
 */
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Models.RequiredDocs;
using ZalneTro.Abstractions.TypeIds;

namespace ZalneTro.Departments.FNS.DocFlow.AppealNP
{
    public sealed class TransactionType : Abstractions.Abstract.TransactionType
    {
        #region Статические методы и поля

        public static readonly TransactionType AppealNP;

        public static readonly TransactionType NoticeAppealNO;

        public static readonly TransactionType ResultAdmissionLetterNO;

        public static readonly TransactionType NoticeResultAdmissionNP;

        public static readonly TransactionType NoticeConfirmationNP;

        public static readonly TransactionType ConfirmationAppealNO;

        #endregion

        #region Конструкторы

        /// <summary>
        /// Assignments run in written order, so each hidden notice (6, 11) is built before the
        /// result that names it; swapping them would store a null AnswerTransactionType.
        /// </summary>
        static TransactionType()
        {
            // Uses CheckRequiredDocsType.All with Appeal and Description, the only multi-document
            // requirement in this class.
            AppealNP = new TransactionType("ОбращениеНП", 1)
            {
                IsOut = true,
                IsFirstTransaction = true,
                RequiredDocs = new RequiredDocs(CheckRequiredDocsType.All, DocumentType.Appeal, DocumentType.Description),
            };
            NoticeAppealNO = new TransactionType("ИзвещениеОбращениеНО", 2)
            {
                RequiredDocs = new RequiredDocs(DocumentType.ReceiptNotice),
            };
            NoticeResultAdmissionNP = new TransactionType("ИзвещениеРезультатПриемаНП",
                6)
            {
                IsOut = true,
                IsHideForUser = true,
                RequiredDocs = new RequiredDocs(DocumentType.ReceiptNotice),
            };
            // Requires RefusalNotification, which DocumentType flags IsAlwaysError.
            ResultAdmissionLetterNO = new TransactionType("РезультатПриемаОбращениеНО",
                4)
            {
                AnswerTransactionType = NoticeResultAdmissionNP,
                RequiredDocs = new RequiredDocs(DocumentType.RefusalNotification),
            };
            NoticeConfirmationNP = new TransactionType("ИзвещениеПодтверждениеНП",
                11)
            {
                IsHideForUser = true,
                IsOut = true,
                RequiredDocs = new RequiredDocs(DocumentType.ReceiptNotice),
            };
            // Ends the flow and requires DispatchDateConfirmation, the operator-confirmation
            // document.
            ConfirmationAppealNO = new TransactionType("ПодтверждениеОбращениеНО",
                10)
            {
                Finished = true,
                AnswerTransactionType = NoticeConfirmationNP,
                RequiredDocs = new RequiredDocs(DocumentType.DispatchDateConfirmation),
            };
        }

        /// <summary>
        /// Keys each code to DocFlowType.AppealNP through RegulationsTypeId.
        /// </summary>
        private TransactionType(string name, int code) : base(name,
            new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.AppealNP, code))
        {
        }

        #endregion
    }
}
