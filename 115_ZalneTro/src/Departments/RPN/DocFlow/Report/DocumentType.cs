using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.TypeIds;

namespace ZalneTro.Departments.RPN.DocFlow.Report
{
    /// <summary>
    ///     Вариант типа документа
    /// </summary>
    public sealed class DocumentType : Abstractions.Abstract.DocumentType
    {
        /// <summary>
        ///     Отчетность
        /// </summary>
        public static readonly DocumentType ReportRPN = new DocumentType("отчетностьРПН", 1)
        {
            ArchiveType = ArchiveType.None
        };

        /// <summary>
        ///     Опись
        /// </summary>
        public static readonly DocumentType Description = new DocumentType("Описание", 2)
        {
            ArchiveType = ArchiveType.Zip
        };

        /// <summary>
        ///     Приложение
        /// </summary>
        public static readonly DocumentType Application = new DocumentType("Приложение", 3)
        {
            ArchiveType = ArchiveType.None
        };


        // ------------------- Извещение о получении ПДО ------------------- 
        /// <summary>
        ///     Извещение о получении ПДО
        /// </summary>
        public static readonly DocumentType ReceiptPDONotice = new DocumentType("ИзвещениеОПолученииПДО", 5)
        {
            ArchiveType = ArchiveType.None
        };

        /// <summary>
        ///     Подтверждение оператора
        /// </summary>
        public static readonly DocumentType OperatorConfirmation
            = new DocumentType("ПодтверждениеОператора", 4)
            {
                AnswerDocumentType = new[] {ReceiptPDONotice},
                IsConfirmationOperator = true
            };


        // ------------------- Извещения о получении результата обработки ------------------- 
        /// <summary>
        ///     Извещение о получении результата обработки
        /// </summary>
        public static readonly DocumentType ReceiptResultOfProcessingNotice =
            new DocumentType("ИзвещениеОПолученииРезультатаОбработки", 8)
            {
                ArchiveType = ArchiveType.None
            };

        /// <summary>
        ///     Уведомление о загрузке
        /// </summary>
        public static readonly DocumentType UploadNotification
            = new DocumentType("УведомлениеОЗагрузке", 6)
            {
                AnswerDocumentType = new[] {ReceiptResultOfProcessingNotice}
            };

        /// <summary>
        ///     Сообщение об ошибке
        /// </summary>
        public static readonly DocumentType ErrorNotification
            = new DocumentType("СообщениеОбОшибке", 7)
            {
                AnswerDocumentType = new[] {ReceiptResultOfProcessingNotice},
                IsAlwaysError = true,
                Finished = true
            };


        // ------------------- Извещения о получении результата приема ------------------- 
        /// <summary>
        ///     Извещение о получении результата приема
        /// </summary>
        public static readonly DocumentType ReceiptResultOfAcceptanceNotice =
            new DocumentType("ИзвещениеОПолученииРезультатаПриема", 10)
            {
                ArchiveType = ArchiveType.None
            };

        /// <summary>
        ///     Результат приема
        /// </summary>
        public static readonly DocumentType ResultOfAcceptance
            = new DocumentType("РезультатПриема", 9)
            {
                AnswerDocumentType = new[] {ReceiptResultOfAcceptanceNotice}
            };


        /// <summary>
        ///     Конструктор типа документа
        /// </summary>
        /// <param name="name">Название</param>
        /// <param name="code">Код</param>
        private DocumentType(string name, int code) : base(name,
            new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.Report, code))
        {
        }
    }
}
