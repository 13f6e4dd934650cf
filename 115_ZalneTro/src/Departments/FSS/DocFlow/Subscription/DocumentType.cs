/*
 * Enumerates, as static singletons, the document kinds that can travel in the FSS subscription
 * flow. Each carries a name and a numeric code paired with DocFlowType.Subscription in the
 * identifier handed to the base. Initializers add optional settings: a human-readable description,
 * a confirmation-operator or always-error marker, or a list of document kinds accepted as an
 * answer. All instances are built in the static constructor rather than in field initializers, so
 * their creation order is written out in one place and can be controlled where entries depend on
 * each other.
 */
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.TypeIds;

namespace ZalneTro.Departments.FSS.DocFlow.Subscription
{
    public sealed class DocumentType : Abstractions.Abstract.DocumentType
    {
        /// <summary>
        /// These fields are assigned only in the static constructor. Until each one's assignment
        /// runs it is null, so an entry that reads another field before that field is assigned gets
        /// null.
        /// </summary>
        public static readonly DocumentType OperatorSubscription;
        public static readonly DocumentType OperatorUnsubscription;
        public static readonly DocumentType SubscriptionNotificationEmployeeELN;
        public static readonly DocumentType UnsubscriptionNotificationEmployeeELN;
        public static readonly DocumentType SubscriptionNotificationELN;
        public static readonly DocumentType UnsubscriptionNotificationELN;
        public static readonly DocumentType Description;
        public static readonly DocumentType OperatorConfirmation;
        public static readonly DocumentType DeliveryReceipt;
        public static readonly DocumentType ResultOfRequestByOperator;
        public static readonly DocumentType ResultOfRequestNotificationEmployeeELN;
        public static readonly DocumentType ResultOfRequestNotificationELN;
        public static readonly DocumentType PayoutStatusRequest;
        public static readonly DocumentType PayoutStatus;
        public static readonly DocumentType InformationAboutInsured;
        public static readonly DocumentType ResponseRequestCheck;
        public static readonly DocumentType ResultOfRegistrationInformation;
        public static readonly DocumentType ResultProcessingReplyToCheckRequest;
        public static readonly DocumentType InformationAboutLifeEvents;
        public static readonly DocumentType NoticeOfTerminationOfCareLeave;
        public static readonly DocumentType ProcessingResultNoticeOfTerminationOfCareLeave;
        public static readonly DocumentType ResultProcessingInfoLifeEvent;
        public static readonly DocumentType ApplicationCertificateSettlements;
        public static readonly DocumentType ResponseToRequestDeskAudit;
        public static readonly DocumentType ResponseToRequestOnSiteInspection;
        public static readonly DocumentType ResultRegistrationAppCertificateSettlements;
        public static readonly DocumentType ProcessingMessageErrors;
        public static readonly DocumentType ReadingConfirmation;
        public static readonly DocumentType NotificationAcceptanceDeskAudit;
        public static readonly DocumentType NotificationAcceptanceOnSiteInspection;
        public static readonly DocumentType Attachment;
        public static readonly DocumentType SalaryInformationRequest;
        public static readonly DocumentType ResultOfSalaryInformationRequest;

        /// <summary>
        /// The constructor is private, so outside code cannot add kinds. The code is stored as
        /// given, with no check here against another entry reusing it.
        /// </summary>
        private DocumentType(string name, int code) : base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.Subscription, code))
        {
        }

        /// <summary>
        /// Statements run top to bottom. That order matters wherever one instance refers to
        /// another, as the answer lists further down do.
        /// </summary>
        static DocumentType()
        {
            OperatorSubscription = new("ПодпискаОператором", 1) { UserReadableDescription = "Подписка абонентов оператором" };
            OperatorUnsubscription = new("ОтпискаОператором", 2) { UserReadableDescription = "Снятие с подписки абонентов оператора" };
            SubscriptionNotificationEmployeeELN = new("ПодпискаУведомлениеРаботникЭЛН", 3) { UserReadableDescription = "Подписка работников страхователя на уведомление об изменение статуса ЭЛН его работников в МО" };
            UnsubscriptionNotificationEmployeeELN = new("ОтпискаУведомлениеРаботникЭЛН", 4) { UserReadableDescription = "Снятие с подписки работников страхователя на изменение статуса их ЭЛН в МО" };
            SubscriptionNotificationELN = new("ПодпискаУведомлениеЭЛН", 5) { UserReadableDescription = "Подписка страхователя на оповещение об изменении статуса ЭЛН по основному месту работы в МО" };
            UnsubscriptionNotificationELN = new("ОтпискаУведомлениеЭЛН", 6) { UserReadableDescription = "Отписка страхователя от оповещения об изменении статуса ЭЛН в МО" };
            // Several entries, such as this one, DeliveryReceipt and the result entries for codes
            // 10 to 12, set no initializer, so they keep whatever defaults the base assigns.
            Description = new("Описание", 7);
            // This is the only entry here with IsConfirmationOperator set.
            OperatorConfirmation = new("ПодтверждениеОператора", 8) { IsConfirmationOperator = true };
            DeliveryReceipt = new("КвитанцияОДоставке", 9);
            ResultOfRequestByOperator = new("РезультатЗапросаОператором", 10);
            ResultOfRequestNotificationEmployeeELN = new("РезультатЗапросаУведомлениеРаботникЭЛН", 11);
            ResultOfRequestNotificationELN = new("РезультатЗапросаУведомлениеЭЛН", 12);
            PayoutStatusRequest = new("ЗапросСтатусаВыплаты", 13) { UserReadableDescription = "Запрос статуса выплаты пособия по временной нетрудоспособности и материнству" };
            PayoutStatus = new("СтатусВыплаты", 14) { UserReadableDescription = "Статус выплаты пособия по временной нетрудоспособности и материнству" };
            InformationAboutInsured = new("СведенияОЗастрахованном", 15) { UserReadableDescription = "Сведения о застрахованном лице" };
            ResponseRequestCheck = new("ОтветНаЗапросПроверки", 16) { UserReadableDescription = "Ответ на запрос проверки, подтверждения, корректировки сведений проактивной выплаты страхового обеспечения" };
            ResultOfRegistrationInformation = new("РезультатРегистрацииСведений", 17);
            ResultProcessingReplyToCheckRequest = new("РезультатОбработкиОтветаНаЗапросПроверки", 18);
            InformationAboutLifeEvents = new("ИнформацияОЖизненныхСобытиях", 19) { UserReadableDescription = "Информация о жизненных событиях" };
            NoticeOfTerminationOfCareLeave = new("УведОПрекращенииОтпускаПоУходу", 20) { UserReadableDescription = "Уведомление о прекращении отпуска по уходу за ребенком до полутора лет" };
            ProcessingResultNoticeOfTerminationOfCareLeave = new("РезультатОбработкиУведОПрекращенииОтпускаПоУходу", 21);
            ResultProcessingInfoLifeEvent = new("РезультатОбработкиИнфОЖизнСобыт", 22);
            ApplicationCertificateSettlements = new("ЗаявлениеСправкаОРасчетах", 23) { UserReadableDescription = "Заявление на формирование справки о расчетах" };
            // Codes are not assigned in declaration order: 26 and 27 are created here before 24
            // and 25. Code values therefore cannot be inferred from position.
            ResponseToRequestDeskAudit = new("ОтветНаЗапросКамПроверка", 26) { UserReadableDescription = "Ответ страхователя на запрос документов по камеральной проверке" };
            ResponseToRequestOnSiteInspection = new("ОтветНаЗапросВыездПроверка", 27) { UserReadableDescription = "Ответ страхователя на запрос документов по выездной проверке" };
            ResultRegistrationAppCertificateSettlements = new("РезультатРегистрацииЗаявленияНаСправку", 24) { UserReadableDescription = "Результат регистрации заявление на формирование справки о расчетах" };
            // This is the only entry flagged IsAlwaysError.
            ProcessingMessageErrors = new("СообщениеОбОшибке", 25) { UserReadableDescription = "Найденные ошибки при обработке сообщения", IsAlwaysError = true };
            // ReadingConfirmation (code 31) is built before codes 28 and 29 because both list it
            // in AnswerDocumentType. If it were moved below them, their arrays would hold the
            // still-null field instead of this instance.
            ReadingConfirmation = new("ПодтверждениеПрочтения", 31) { UserReadableDescription = "Подтверждение прочтения" };
            // Each of the two acceptance notices lists only ReadingConfirmation as its answer
            // document type.
            NotificationAcceptanceDeskAudit = new("РезультатПриемаОтветаКамПроверка", 28)
            {
                UserReadableDescription = "Уведомление о приеме (отказе в приеме) территориальным органом Фонда документов по камеральной проверке",
                AnswerDocumentType = new DocumentType[] { ReadingConfirmation }
            };
            NotificationAcceptanceOnSiteInspection = new("РезультатПриемаОтветаВыездПроверка", 29)
            {
                UserReadableDescription = "Уведомление о приеме (отказе в приеме) территориальным органом Фонда документов по выездной проверке",
                AnswerDocumentType = new DocumentType[] { ReadingConfirmation }
            };
            Attachment = new("Вложение", 30) { UserReadableDescription = "Вложение" };
            // The codes jump from 31 to 39 here, so the numbering has gaps and does not match the
            // number of entries.
            SalaryInformationRequest = new("ЗапросСведенийЗП", 39) { UserReadableDescription = "Запрос сведений о зарплате" };
            ResultOfSalaryInformationRequest = new("РезультатЗапросСведенийЗП", 40) { UserReadableDescription = "Результат обработки запроса сведений о зарплате" };
        }
    }
}
