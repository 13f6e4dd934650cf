/*
 * Defines the closed set of document types for the Report document flow as static singletons; the
 * class is sealed and its constructor private, so no other instances can be made. Each entry pairs
 * a name with a RegulationsTypeId built from DocFlowType.Report and a code, with optional flags
 * set through object initializers.
 */
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.TypeIds;

namespace ZalneTro.Departments.FSS.DocFlow.Report
{
    public sealed class DocumentType : Abstractions.Abstract.DocumentType
    {
        
        /// <summary>
        /// Every instance uses DocFlowType.Report, so within this class only the code, 1 to 8,
        /// tells the entries apart.
        /// </summary>
        private DocumentType(string name, int code) : base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.Report, code))
        {
        }

        public static readonly DocumentType Report = new DocumentType("отчет", 1) { UserReadableDescription = "Отчет 4-ФСС" };
        public static readonly DocumentType Registry = new DocumentType("реестр", 2) { UserReadableDescription = "Реестр пособий для обмена данными с ФСС" };
        public static readonly DocumentType Description = new DocumentType("описание", 3);
        public static readonly DocumentType OperatorConfirmation = new DocumentType("подтверждениеОператора", 4) { IsConfirmationOperator = true };
        public static readonly DocumentType DownloadNotice = new DocumentType("извещениеОЗагрузке", 5) { AnswerDocumentTypeSelf = true };

        public static readonly DocumentType AcceptanceForProcessingNotification = new DocumentType("уведомлениеОПриемеВОбработку", 6) { AnswerDocumentTypeSelf = true, UserReadableDescription = "Протокол проверки" };

        /// <summary>
        /// Codes 7 and 8 are the only entries marked IsAlwaysError; like codes 5 and 6, they also
        /// set AnswerDocumentTypeSelf.
        /// </summary>
        public static readonly DocumentType RefusalNotification = new DocumentType("уведомлениеОбОтказе", 7) { IsAlwaysError = true ,UserReadableDescription = "Уведомление об отказе", AnswerDocumentTypeSelf = true};
        public static readonly DocumentType RefusalNotificationQuittance = new DocumentType("уведомлениеОбОтказеКвитанция", 8) { IsAlwaysError = true, AnswerDocumentTypeSelf = true, UserReadableDescription = "Квитанция о получении расчета с ошибками"};
    }
}
