namespace ZalneTro.Departments.PFR.DocFlow.Information
{
    using Abstract = ZalneTro.Abstractions.Abstract;
    using ZalneTro.Abstractions.TypeIds;

    /// <summary>
    /// Типы документов документооборота PFR.
    /// </summary>
    public sealed class DocumentType : Abstract.DocumentType
    {
        /// <summary>
        /// Пачка админ. данных.
        /// </summary>
        public static readonly DocumentType PackADV = new("пачкаАДВ", 1);

        /// <summary>
        /// Пачка иск.
        /// </summary>
        public static readonly DocumentType PackIS = new("пачкаИС", 2);

        /// <summary>
        /// Пачка ДСВ.
        /// </summary>
        public static readonly DocumentType PackDSV = new("пачкаДСВ", 3);

        /// <summary>
        /// Реестр ДСВ.
        /// </summary>
        public static readonly DocumentType RegistryDSV = new("реестрДСВ", 4);

        /// <summary>
        /// Пачка ЗПФ.
        /// </summary>
        public static readonly DocumentType PackZPF = new("пачкаЗПФ", 5);

        /// <summary>
        /// Пачка ЗВУК.
        /// </summary>
        public static readonly DocumentType PackZVUK = new("пачкаЗВУК", 6);

        /// <summary>
        /// Пачка РСВ.
        /// </summary>
        public static readonly DocumentType PackRSV = new("пачкаРСВ", 7);

        /// <summary>
        /// Пачка СВВ.
        /// </summary>
        public static readonly DocumentType PackSVV = new("пачкаСВВ", 8);

        /// <summary>
        /// Пачка НПФ.
        /// </summary>
        public static readonly DocumentType PackNPF = new("пачкаНПФ", 9);

        /// <summary>
        /// Сведения - Приложение.
        /// </summary>
        public static readonly DocumentType ApplicationInformation = new("сведенияПриложение", 10);

        /// <summary>
        /// Описание сведений.
        /// </summary>
        public static readonly DocumentType InformationDescription = new("описаниеСведений", 11);

        /// <summary>
        /// Подтверждение получения.
        /// </summary>
        public static readonly DocumentType ReceiptConfirmation = new("подтверждениеПолучения", 12);

        /// <summary>
        /// Протокол.
        /// </summary>
        public static readonly DocumentType Protocol = new("протокол", 13);

        /// <summary>
        /// Протокол - Приложение.
        /// </summary>
        public static readonly DocumentType ProtocolApplication = new("протоколПриложение", 14);

        /// <summary>
        /// Извещение о получении пакета.
        /// </summary>
        public static readonly DocumentType ReceiptPackageNotice = new("извещениеОПолученииПакета", 15);

        /// <inheritdoc/>
        private DocumentType(string name, int code) : base(name, new RegulationsTypeId<Abstract.DocFlowType>(DocFlowType.Information, code))
        { }
    }
}
