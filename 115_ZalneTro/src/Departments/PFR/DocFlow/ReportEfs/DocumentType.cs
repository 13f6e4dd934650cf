namespace ZalneTro.Departments.PFR.DocFlow.ReportEfs
{
    using Abstract = ZalneTro.Abstractions.Abstract;
    using Enums = ZalneTro.Abstractions.Enums;
    using ZalneTro.Abstractions.TypeIds;

    /// <summary>
    /// Типы документов документооборота PFR.
    /// </summary>
    public sealed class DocumentType : Abstract.DocumentType
    {
        /// <summary>
        /// Отчет 1-ЕФС.
        /// </summary>
        public static readonly DocumentType ReportEfs = new("ОтчетЕФС", 1) { ArchiveType = Enums.ArchiveType.Gzip, UserReadableDescription = "Отчет ЕФС-1" };

        /// <summary>
        /// Сертификат ПФР.
        /// </summary>
        public static readonly DocumentType SertificatePFR = new("СертПФР", 2);

        /// <summary>
        /// Опись пакета документов в ПФР.
        /// </summary>
        public static readonly DocumentType PackageInventoryPFR = new("ОписьПакетаПФР", 3) { ArchiveType = Enums.ArchiveType.None, UserReadableDescription = "Опись пакета документов в ПФР" };

        /// <summary>
        /// Сертификат шифрования.
        /// </summary>
        public static readonly DocumentType EncryptionCertificate = new("СертификатШифрования", 4) { ArchiveType = Enums.ArchiveType.None, UserReadableDescription = "Сертификат шифрования" };

        /// <summary>
        /// Описание.
        /// </summary>
        public static readonly DocumentType Description = new("Описание", 5);

        /// <summary>
        /// Подтверждение оператора.
        /// </summary>
        public static readonly DocumentType OperatorConfirmation = new("ПодтверждениеОператора", 6) { UserReadableDescription = "Подтверждение оператора" };

        /// <summary>
        /// Уведомление о доставке.
        /// </summary>
        public static readonly DocumentType DeliveryNotification = new("УведомлениеОДоставке", 7) { ArchiveType = Enums.ArchiveType.Gzip, UserReadableDescription = "Уведомление о доставке", AnswerDocumentTypeSelf = true };

        /// <summary>
        /// Уведомление об отказе.
        /// </summary>
        public static readonly DocumentType RefusalNotification = new("УведомлениеОбОтказе", 8) { ArchiveType = Enums.ArchiveType.Gzip, IsAlwaysError = true, AnswerDocumentTypeSelf = true, UserReadableDescription = "Уведомление об отказе" };

        /// <summary>
        /// Результат проверки.
        /// </summary>
        public static readonly DocumentType ChekingResult = new("РезультатПроверки", 9) { ArchiveType = Enums.ArchiveType.Gzip, UserReadableDescription = "Протокол проверки", AnswerDocumentTypeSelf = true };

        /// <summary>
        /// Результат рассмотрения.
        /// </summary>
        public static readonly DocumentType ConsiderationResult = new("РезультатРассмотрения", 10) { ArchiveType = Enums.ArchiveType.Gzip, UserReadableDescription = "Результат рассмотрения", AnswerDocumentTypeSelf = true };

        /// <summary>
        /// Уведомление об ошибках.
        /// </summary>
        public static readonly DocumentType ErrorsNotification = new("УведомлениеОбОшибках", 11) { ArchiveType = Enums.ArchiveType.Gzip, IsAlwaysError = true, UserReadableDescription = "Уведомление об ошибках", AnswerDocumentTypeSelf = true };

        /// <summary>
        /// Уведомление о невозможности доставки.
        /// </summary>
        public static readonly DocumentType DeliveryErrorNotification = new("УведомлениеОНевозможностиДоставки", 12) { ArchiveType = Enums.ArchiveType.Gzip, UserReadableDescription = "Уведомление о невозможности доставки", AnswerDocumentTypeSelf = true };

        /// <summary>
        /// Вложения.
        /// </summary>
        public static readonly DocumentType Attachment = new("Вложение", 13) { ArchiveType = Enums.ArchiveType.Gzip, UserReadableDescription = "Вложение" };

        /// <inheritdoc/>
        private DocumentType(string name, int code) : base(name, new RegulationsTypeId<Abstract.DocFlowType>(DocFlowType.ReportEfs, code))
        { }
    }
}
