using System.Xml.Serialization;

namespace CommonModule.Reglament.Department.Fss.Edo.SubNotify
{
    /// <summary>
    /// Документы документооборота "ПодпискаФСС": значение - код типа документа по регламенту,
    /// XmlEnum - его имя (пишется в описание пакета и в имя файла). Каждый код назван
    /// несколькими именами, которыми его называют шаги конвейера; у всех имён кода одно XmlEnum.
    /// </summary>
    public enum SubNotifyFssDocType
    {
        /// <summary>
        /// 3 - ПодпискаУведомлениеРаботникЭЛН
        /// </summary>
        [XmlEnum("ПодпискаУведомлениеРаботникЭЛН")] SubNotifyEmplElnDoc = 3,
        [XmlEnum("ПодпискаУведомлениеРаботникЭЛН")] GiveSubEmplFromPayer = 3,
        [XmlEnum("ПодпискаУведомлениеРаботникЭЛН")] NoRelSub = 3,
        [XmlEnum("ПодпискаУведомлениеРаботникЭЛН")] WaitingConfirmFromFnsRep = 3,

        /// <summary>
        /// 4 - ОтпискаУведомлениеРаботникЭЛН
        /// </summary>
        [XmlEnum("ОтпискаУведомлениеРаботникЭЛН")] UnSubNotifyEmlpElnDoc = 4,
        [XmlEnum("ОтпискаУведомлениеРаботникЭЛН")] CancSubEmplFromPayer = 4,
        [XmlEnum("ОтпискаУведомлениеРаботникЭЛН")] RelSubEl = 4,
        [XmlEnum("ОтпискаУведомлениеРаботникЭЛН")] WaitingConfirmFromFnsEds = 4,

        /// <summary>
        /// 5 - ПодпискаУведомлениеЭЛН
        /// </summary>
        [XmlEnum("ПодпискаУведомлениеЭЛН")] SubNotifyElnDoc = 5,
        [XmlEnum("ПодпискаУведомлениеЭЛН")] GiveSubPayerFromServ = 5,
        [XmlEnum("ПодпискаУведомлениеЭЛН")] NoRelSubEl = 5,
        [XmlEnum("ПодпискаУведомлениеЭЛН")] EdsMOSStart = 5,

        /// <summary>
        /// 6 - ОтпискаУведомлениеЭЛН
        /// </summary>
        [XmlEnum("ОтпискаУведомлениеЭЛН")] UnSubNotifyElnDoc = 6,
        [XmlEnum("ОтпискаУведомлениеЭЛН")] CancSubPayerFromServ = 6,
        [XmlEnum("ОтпискаУведомлениеЭЛН")] UnSubFromUkepUl = 6,
        [XmlEnum("ОтпискаУведомлениеЭЛН")] SubpoenaFromMOS = 6,

        /// <summary>
        /// 7 - Описание
        /// </summary>
        [XmlEnum("Описание")] SubNoticeFssDesc = 7,
        [XmlEnum("Описание")] BenClosForNonInsur = 7,
        [XmlEnum("Описание")] Svoer = 7,

        /// <summary>
        /// 8 - ПодтверждениеОператора
        /// </summary>
        [XmlEnum("ПодтверждениеОператора")] StartEdsElectoran = 8,

        /// <summary>
        /// 9 - КвитанцияОДоставке
        /// </summary>
        [XmlEnum("КвитанцияОДоставке")] EdsUnzW = 9,

        /// <summary>
        /// 10 - РезультатЗапросаОператором
        /// </summary>
        [XmlEnum("РезультатЗапросаОператором")] EdsUnzTV = 10,

        /// <summary>
        /// 11 - РезультатЗапросаУведомлениеРаботникЭЛН
        /// </summary>
        [XmlEnum("РезультатЗапросаУведомлениеРаботникЭЛН")] SvedPr = 11,

        /// <summary>
        /// 12 - РезультатЗапросаУведомлениеЭЛН
        /// </summary>
        [XmlEnum("РезультатЗапросаУведомлениеЭЛН")] UvedMOS = 12,

        /// <summary>
        /// 13 - ЗапросСтатусаВыплаты
        /// </summary>
        [XmlEnum("ЗапросСтатусаВыплаты")] RequestStatusPaymentForMat = 13,
        [XmlEnum("ЗапросСтатусаВыплаты")] DemEmplForBenefPay = 13,
        [XmlEnum("ЗапросСтатусаВыплаты")] NoRelSubNotify = 13,
        [XmlEnum("ЗапросСтатусаВыплаты")] SvedV = 13,

        /// <summary>
        /// 14 - СтатусВыплаты
        /// </summary>
        [XmlEnum("СтатусВыплаты")] AcknowledgeResultStatus = 14,
        [XmlEnum("СтатусВыплаты")] PayStart = 14,

        /// <summary>
        /// 15 - СведенияОЗастрахованном
        /// </summary>
        [XmlEnum("СведенияОЗастрахованном")] InformationAboutTheInsuredDoc = 15,
        [XmlEnum("СведенияОЗастрахованном")] InfoEmplGOS = 15,
        [XmlEnum("СведенияОЗастрахованном")] PendingPutForRegRoaming = 15,
        [XmlEnum("СведенияОЗастрахованном")] UvedTV = 15,

        /// <summary>
        /// 16 - ОтветНаЗапросПроверки
        /// </summary>
        [XmlEnum("ОтветНаЗапросПроверки")] AnswerToRequestCheckForMat = 16,
        [XmlEnum("ОтветНаЗапросПроверки")] ResReqEmplGOS = 16,
        [XmlEnum("ОтветНаЗапросПроверки")] RelSub = 16,
        [XmlEnum("ОтветНаЗапросПроверки")] UvedUNZ = 16,

        /// <summary>
        /// 17 - РезультатРегистрацииСведений
        /// </summary>
        [XmlEnum("РезультатРегистрацииСведений")] InsuredPersonRequestResult = 17,
        [XmlEnum("РезультатРегистрацииСведений")] UvedPriem = 17,

        /// <summary>
        /// 18 - РезультатОбработкиОтветаНаЗапросПроверки
        /// </summary>
        [XmlEnum("РезультатОбработкиОтветаНаЗапросПроверки")] SocialAssignmentRequestResult = 18,
        [XmlEnum("РезультатОбработкиОтветаНаЗапросПроверки")] UvedOtkz = 18,

        /// <summary>
        /// 19 - ИнформацияОЖизненныхСобытиях
        /// </summary>
        [XmlEnum("ИнформацияОЖизненныхСобытиях")] InformationMessageAboutTheEventOfTheQuarterFor5Part60Doc = 19,
        [XmlEnum("ИнформацияОЖизненныхСобытиях")] LifeSituationInform = 19,
        [XmlEnum("ИнформацияОЖизненныхСобытиях")] SuccessPutForRegRoaming = 19,
        [XmlEnum("ИнформацияОЖизненныхСобытиях")] UvedW = 19,

        /// <summary>
        /// 20 - УведОПрекращенииОтпускаПоУходу
        /// </summary>
        [XmlEnum("УведОПрекращенииОтпускаПоУходу")] NoticeAboutTerminationAvailAboutCareForm = 20,
        [XmlEnum("УведОПрекращенииОтпускаПоУходу")] ChildcareLeaveTermInfo = 20,
        [XmlEnum("УведОПрекращенииОтпускаПоУходу")] RejectPutForRegRoaming = 20,
        [XmlEnum("УведОПрекращенииОтпускаПоУходу")] UvedZal = 20,

        /// <summary>
        /// 21 - РезультатОбработкиУведОПрекращенииОтпускаПоУходу
        /// </summary>
        [XmlEnum("РезультатОбработкиУведОПрекращенииОтпускаПоУходу")] EmploymentContractChangeNoticeStatus = 21,
        [XmlEnum("РезультатОбработкиУведОПрекращенииОтпускаПоУходу")] SvedZal = 21,

        /// <summary>
        /// 22 - РезультатОбработкиИнфОЖизнСобыт
        /// </summary>
        [XmlEnum("РезультатОбработкиИнфОЖизнСобыт")] LifeEventResponseResult = 22,
        [XmlEnum("РезультатОбработкиИнфОЖизнСобыт")] SvedZalNew = 22
    }
}
