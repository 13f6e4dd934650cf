namespace ZalneTro.Departments.PFR.DocFlow.Document
{
    using Abstractions.Abstract;
    using Abstractions.Enums;
    using Abstractions.TypeIds;

    /// <summary>
    /// Тип документа
    /// </summary>
    public sealed class DocumentType : Abstractions.Abstract.DocumentType
    {
        /// <summary>
        /// Создает экземпляр типа документа
        /// </summary>
        /// <param name="name">Наименование</param>
        /// <param name="code">Код</param>
        private DocumentType(string name, int code)
            : base(name, new RegulationsTypeId<DocFlowType>(DocFlow.DocFlowType.Document, code))
        {
        }

        /// <summary>
        /// Отчет ПФР
        /// </summary>
        public static readonly DocumentType ReportPFR = new DocumentType("ОтчетПФР", 1) { ArchiveType = ArchiveType.Gzip };

        /// <summary>
        /// Служебный документ ПФР
        /// </summary>
        public static readonly DocumentType DocumentPFR = new DocumentType("СлужДокПФР", 2) { ArchiveType = ArchiveType.Gzip };

        /// <summary>
        /// Сертификат ПФР
        /// </summary>
        public static readonly DocumentType SertificatePFR = new DocumentType("СертПФР", 3);

        /// <summary>
        /// Опись пакета ПФР
        /// </summary>
        public static readonly DocumentType PackageInventoryPFR = new DocumentType("ОписьПакетаПФР", 4);

        /// <summary>
        /// Сертификат шифрования
        /// </summary>
        public static readonly DocumentType EncryptionCertificate = new DocumentType("СертификатШифрования", 5);

        /// <summary>
        /// Описание
        /// </summary>
        public static readonly DocumentType Description = new DocumentType("Описание", 6);

        /// <summary>
        /// Подтверждение оператора
        /// </summary>
        public static readonly DocumentType OperatorConfirmation = new DocumentType("ПодтверждениеОператора", 7) { IsConfirmationOperator = true };

        /// <summary>
        /// Уведомление о доставке
        /// </summary>
        public static readonly DocumentType DeliveryNotification = new DocumentType("УведомлениеОДоставке", 8) { ArchiveType = ArchiveType.Gzip };

        /// <summary>
        /// Уведомление об отказе
        /// </summary>
        public static readonly DocumentType RefusalNotification = new DocumentType("УведомлениеОбОтказе", 9) { ArchiveType = ArchiveType.Gzip, IsAlwaysError = true };

        /// <summary>
        /// Результат проверки
        /// </summary>
        public static readonly DocumentType ChekingResult = new DocumentType("РезультатПроверки", 10) { ArchiveType = ArchiveType.Gzip };

        /// <summary>
        /// Результат рассмотрения
        /// </summary>
        public static readonly DocumentType ConsiderationResult = new DocumentType("РезультатРассмотрения", 11) { ArchiveType = ArchiveType.Gzip };

        /// <summary>
        /// Уведомление об ошибках
        /// </summary>
        public static readonly DocumentType ErrorsNotification = new DocumentType("УведомлениеОбОшибках", 12) { ArchiveType = ArchiveType.Gzip, IsAlwaysError = true };

        /// <summary>
        /// Вложение
        /// </summary>
        public static readonly DocumentType Attachment = new DocumentType("Вложение", 13);

        /// <summary>
        /// Уведомление о невозможности доставки
        /// </summary>
        public static readonly DocumentType DeliveryErrorNotification = new DocumentType("УведомлениеОНевозможностиДоставки", 14);
    }
}
