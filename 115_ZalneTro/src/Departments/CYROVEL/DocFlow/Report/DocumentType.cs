using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.TypeIds;

namespace ZalneTro.Departments.CYROVEL.DocFlow.Report
{
    /// <summary>
    /// Document kinds of the Cyrovel Report flow. ReceiptNotice and ReceiptNotice2 must stay
    /// declared above the notifications whose AnswerDocumentType arrays list them. Static fields
    /// initialize in textual order, so a later declaration would leave null entries in those
    /// arrays. Four notifications (5, 6, 7, 9) are answered by either receipt notice.
    /// AcceptanceForProcessing (1100) and RefusalNotification (1101) set no AnswerDocumentType.
    /// OperatorConfirmation answers with itself and is the only kind marked IsConfirmationOperator.
    /// Codes are not contiguous (1003, 1100, 1101), so they are identifiers, not positions.
    /// </summary>
    public sealed class DocumentType : Abstractions.Abstract.DocumentType
    {
        /// <summary>
        /// Private, so only the static fields exist. Codes are paired with DocFlowType.Report, so
        /// they must be unique only within this class.
        /// </summary>
        private DocumentType(string name, int code) :
            base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.Report, code))
        {
        }

        /// <summary>
        /// Отчет
        /// </summary>
        public static readonly DocumentType Report = new DocumentType("отчет", 1);

        /// <summary>
        /// Опсиание отчета
        /// </summary>
        public static readonly DocumentType ReportDescription = new DocumentType("описаниеОтчета", 2);

        /// <summary>
        /// Извещение о получении
        /// </summary>
        public static readonly DocumentType ReceiptNotice = new DocumentType("извещениеОПолучении", 3);

        /// <summary>
        /// Извещение о получении2
        /// </summary>
        public static readonly DocumentType ReceiptNotice2 = new DocumentType("извещениеОПолучении2", 1003);

        /// <summary>
        /// Подтверждение оператора
        /// </summary>
        public static readonly DocumentType OperatorConfirmation = new DocumentType("подтверждениеОператора", 4)
        {
            AnswerDocumentTypeSelf = true,
            IsConfirmationOperator = true
        };

        /// <summary>
        /// Уведомление о приеме в обработку
        /// </summary>
        public static readonly DocumentType AcceptanceForProcessingNotification =
            new DocumentType("уведомлениеОПриемеВОбработку", 5)
            {
                AnswerDocumentType = new ZalneTro.Abstractions.Abstract.DocumentType[] { ReceiptNotice, ReceiptNotice2 },
                UserReadableDescription = "Уведомление о приеме в обработку"
            };

        /// <summary>
        /// Уведомление о несоответствии формату
        /// </summary>
        public static readonly DocumentType FormatMismatchNotification =
            new DocumentType("уведомлениеОНесоответствииФормату", 6)
            {
                IsAlwaysError = true,
                AnswerDocumentType = new ZalneTro.Abstractions.Abstract.DocumentType[] { ReceiptNotice, ReceiptNotice2 },
                UserReadableDescription = "Уведомление о несоответствии формату"
            };

        /// <summary>
        /// Уведомление об уточнении
        /// </summary>
        public static readonly DocumentType ClarificationNotification = new DocumentType("уведомлениеОбУточнении", 7)
        {
            IsAlwaysError = true,
            AnswerDocumentType = new ZalneTro.Abstractions.Abstract.DocumentType[] { ReceiptNotice, ReceiptNotice2 },
            UserReadableDescription = "Уведомление об уточнении"
        };

        /// <summary>
        /// No initializer, so every property keeps the base class default: no description, no
        /// answer, and not an error.
        /// </summary>
        public static readonly DocumentType Application = new DocumentType("Приложение", 8);

        /// <summary>
        /// Уведомление об отклонении
        /// </summary>
        public static readonly DocumentType RejectionNotification = new DocumentType("УведомлениеОбОтклонении", 9)
        {
            IsAlwaysError = true,
            AnswerDocumentType = new ZalneTro.Abstractions.Abstract.DocumentType[] { ReceiptNotice, ReceiptNotice2 },
            UserReadableDescription = "Уведомление об отклонении"
        };

        /// <summary>
        /// Уведомление о приеме
        /// </summary>
        public static readonly DocumentType AcceptanceForProcessing =
            new DocumentType("уведомлениеОПриеме", 1100)
            {
                UserReadableDescription = "Уведомление о приеме"
            };

        /// <summary>
        /// Уведомление об отказе
        /// </summary>
        public static readonly DocumentType RefusalNotification = new DocumentType("уведомлениеОбОтказе", 1101)
        {
            IsAlwaysError = true,
            UserReadableDescription = "Уведомление об отказе"
        };
    }
}
