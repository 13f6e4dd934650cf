using ZalneTro.Abstractions.TypeIds;

namespace ZalneTro.Departments.FSS.DocFlow.Notification
{
    /// <summary>
    /// Document types of the fund's notification flow. Each one is a static instance with a name
    /// string and a numeric code. Most also set UserReadableDescription, but
    /// ReadingConfirmationDeliveryResult and ReadConfirmationResult set none. The codes run from 1
    /// to 25 with no gaps, but Description (25) is declared between 10 and 11, so declaration order
    /// is not code order; the next free code is 26. Static field initializers run in textual order,
    /// and none of them refers to another, so moving declarations around changes nothing.
    /// </summary>
    public sealed class DocumentType : Abstractions.Abstract.DocumentType
    {
        /// <summary>
        /// Private so the static fields below are the only instances. The code is paired with
        /// DocFlowType.Notification to build the type id, so the id carries the flow as well as the
        /// number.
        /// </summary>
        private DocumentType(string name, int code)
            : base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.Notification, code))
        {
        }

        /// <summary>Извещение ФСС</summary>
        public static readonly DocumentType NoticeFSS = new DocumentType("ИзвещениеФСС", 1)
        {
            UserReadableDescription = "Извещение ФСС"
        };

        /// <summary>Приложение</summary>
        public static readonly DocumentType Application =
            new DocumentType("Приложение", 2)
            {
                UserReadableDescription = "Приложение"
            };

        /// <summary>Уведомление об изменении статуса ЭЛН в МО работника страхователя</summary>
        public static readonly DocumentType NotificationStatusELN =
            new DocumentType("УведомлениеСтатусЭЛН", 3)
            {
                UserReadableDescription = "Уведомление об изменении статуса ЭЛН в МО работника страхователя"
            };

        /// <summary>Подтверждение прочтения сообщения</summary>
        public static readonly DocumentType ReadingConfirmation =
            new DocumentType("ПодтверждениеПрочтения", 4)
            {
                UserReadableDescription = "Подтверждение прочтения сообщения"
            };

        /// <summary>Подтверждение прочтения (результат доставки)</summary>
        public static readonly DocumentType ReadingConfirmationDeliveryResult =
            new DocumentType("ПодтверждениеПрочтенияРезультатДоставки", 5);

        /// <summary>Результат подтверждения прочтения (не доставлен)</summary>
        public static readonly DocumentType ReadConfirmationResult = new DocumentType("РезультатПодтвержденияПрочтения", 6);

        /// <summary>Информация о несоответствии сведений о застрахованном лице</summary>
        public static readonly DocumentType InformationDataInconformity = new DocumentType("ИнформацияОНесоответствииСведений", 7)
        {
            UserReadableDescription = "Информация о несоответствии сведений о застрахованном лице"
        };

        /// <summary>Запрос на проверку, подтверждение, корректировку сведений проактивной выплаты страхового обеспечения</summary>
        public static readonly DocumentType RequestCheckData =
            new DocumentType("ЗапросНаПроверкуСведений", 8)
            {
                UserReadableDescription = "Запрос на проверку, подтверждение, корректировку сведений проактивной выплаты страхового обеспечения"
            };

        /// <summary>Уведомление о статусе  выплаты пособия</summary>
        public static readonly DocumentType NotificationStatusPayment =
            new DocumentType("УведомлениеСтатусВыплаты", 9)
            {
                UserReadableDescription = "Уведомление о статусе  выплаты пособия"
            };

        /// <summary>Уведомление об изменении ЭЛН</summary>
        public static readonly DocumentType NotificationChangeEln =
            new DocumentType("УведомлениеИзменениеЭЛН", 10)
            {
                UserReadableDescription = "Уведомление об изменении ЭЛН"
            };

        /// <summary>Описание</summary>
        public static readonly DocumentType Description = new DocumentType("Описание", 25)
        {
            UserReadableDescription = "Описание"
        };

        /// <summary>Справка о расчетах</summary>
        public static readonly DocumentType SettlementsCertificate = new DocumentType("СправкаОРасчетах", 11)
        {
            UserReadableDescription = "Справка о расчетах"
        };

        /// <summary>Акт камеральной проверки</summary>
        public static readonly DocumentType ActDeskAudit = new DocumentType("АктКамПроверки", 12)
        {
            UserReadableDescription = "Акт камеральной проверки"
        };

        /// <summary>Решение о привлечении к ответственности по результатам камеральной проверки</summary>
        public static readonly DocumentType DecisionBringingResponsibilityDeskAudit =
            new DocumentType("РешениеОПривлеченииПоКамПроверке", 13)
            {
                UserReadableDescription = "Решение о привлечении к ответственности по результатам камеральной проверки"
            };

        /// <summary>Решение об отказе в привлечении к ответственности по результатам камеральной проверки</summary>
        public static readonly DocumentType RefusalBringingResponsibilityDeskAudit =
            new DocumentType("ОтказОтПривлеченияПоКамПроверке", 14)
            {
                UserReadableDescription = "Решение об отказе в привлечении к ответственности по результатам камеральной проверки"
            };

        /// <summary>Требование о представлении документов по камеральной проверке</summary>
        public static readonly DocumentType RequirementDocumentsDeskAudit =
            new DocumentType("ТребованиеДокументовПоКамПроверке", 15)
            {
                UserReadableDescription = "Требование о представлении документов по камеральной проверке"
            };

        /// <summary>Решение о возмещении излишне понесенных расходов по результатам камеральной проверки</summary>
        public static readonly DocumentType DecisionReimbursementDeskAudit =
            new DocumentType("РешениеОВозмещенииПоКамПроверке", 16)
            {
                UserReadableDescription = "Решение о возмещении излишне понесенных расходов по результатам камеральной проверки"
            };

        /// <summary>Акт выездной проверки</summary>
        public static readonly DocumentType ActOnSiteInspection = new DocumentType("АктВыездПроверки", 17)
        {
            UserReadableDescription = "Акт выездной проверки"
        };

        /// <summary>Решение о привлечении к ответственности по результатам выездной проверки</summary>
        public static readonly DocumentType DecisionBringingResponsibilityOnSiteInspection =
            new DocumentType("РешениеОПривлеченииПоВыездПроверке", 18)
            {
                UserReadableDescription = "Решение о привлечении к ответственности по результатам выездной проверки"
            };

        /// <summary>Решение об отказе в привлечении к ответственности по результатам выездной проверки</summary>
        public static readonly DocumentType RefusalBringingResponsibilityOnSiteInspection =
            new DocumentType("ОтказОтПривлеченияПоВыездПроверке", 19)
            {
                UserReadableDescription = "Решение об отказе в привлечении к ответственности по результатам выездной проверки"
            };

        /// <summary>Требование о представлении документов по выездной проверке</summary>
        public static readonly DocumentType RequirementDocumentsOnSiteInspection =
            new DocumentType("ТребованиеДокументовПоВыездПроверке", 20)
            {
                UserReadableDescription = "Требование о представлении документов по выездной проверке"
            };

        /// <summary>Решение о возмещении излишне понесенных расходов по результатам выездной проверки</summary>
        public static readonly DocumentType DecisionReimbursementOnSiteInspection =
            new DocumentType("РешениеОВозмещенииПоВыездПроверке", 21)
            {
                UserReadableDescription = "Решение о возмещении излишне понесенных расходов по результатам выездной проверки"
            };

        /// <summary>Требование об уплате недоимки по страховым взносам, пеней и штрафов</summary>
        public static readonly DocumentType ClaimPaymentArrears =
            new DocumentType("ТребованиеОбУплатеНедоимки", 22)
            {
                UserReadableDescription = "Требование об уплате недоимки по страховым взносам, пеней и штрафов"
            };

        /// <summary>Решение о взыскании</summary>
        public static readonly DocumentType DecisionPunishment =
            new DocumentType("РешениеОВзыскании", 23)
            {
                UserReadableDescription = "Решение о взыскании"
            };

        /// <summary>Требование о возмещении излишне понесенных расходов</summary>
        public static readonly DocumentType ClaimReimbursement =
            new DocumentType("ТребованиеОВозмещенииРасходов", 24)
            {
                UserReadableDescription = "Требование о возмещении излишне понесенных расходов"
            };
    }
}
