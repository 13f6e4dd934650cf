using ZalneTro.Abstractions.TypeIds;

namespace ZalneTro.Departments.RPN.DocFlow.UnformalRpnOld
{
    /// <summary>
    ///     Вариант типа документа старого РПН
    /// </summary>
    public sealed class DocumentType : Abstractions.Abstract.DocumentType
    {
        /// <summary>
        ///     Сведения РП
        /// </summary>
        public static readonly DocumentType InformationRpn = new DocumentType("сведенияРПН", 1);

        /// <summary>
        ///     Опись
        /// </summary>
        public static readonly DocumentType Description = new DocumentType("описание", 2);

        /// <summary>
        ///     Приложение
        /// </summary>
        public static readonly DocumentType Application = new DocumentType("приложение", 3);

        // ------------------- Извещения о получении ------------------- 
        /// <summary>
        ///     Извещение о получении
        /// </summary>
        public static readonly DocumentType ReceiptNotice
            = new DocumentType("извещениеОПолучении", 5);

        // ------------------- Подтверждения оператора ------------------- 
        /// <summary>
        ///     Подтверждение оператора
        /// </summary>
        public static readonly DocumentType OperatorConfirmation
            = new DocumentType("подтверждениеДатыОтправки", 4)
            {
                AnswerDocumentType = new[] {ReceiptNotice},
                IsConfirmationOperator = true
            };

        /// <summary>
        ///     Уведомление об отказе
        /// </summary>
        public static readonly DocumentType DenialNotice
            = new DocumentType("уведомлениеОбОтказе", 6)
            {
                AnswerDocumentType = new[] {ReceiptNotice},
                IsAlwaysError = true,
                Finished = true
            };

        /// <summary>
        ///     Квитанция о приеме
        /// </summary>
        public static readonly DocumentType ReceiptAboutAdmission
            = new DocumentType("квитанцияОПриеме", 7)
            {
                AnswerDocumentType = new[] {ReceiptNotice},
                Finished = true
            };

        /// <summary>
        ///     Конструктор документа старого РПН
        /// </summary>
        /// <param name="name">Название</param>
        /// <param name="code">Код</param>
        private DocumentType(string name, int code) : base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(
            DocFlowType.UnformalRpnOld, code))
        {
        }
    }
}
