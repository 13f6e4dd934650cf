namespace ZalneTro.Departments.PFR.DocFlow.ClarificationOfPayments
{
    using Abstractions.Abstract;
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
            : base(name, new RegulationsTypeId<DocFlowType>(DocFlow.DocFlowType.ClarificationOfPayments, code))
        {
        }

        /// <summary>
        /// Запрос
        /// </summary>
        public static readonly DocumentType Request = new DocumentType("запрос", 1);

        /// <summary>
        /// Описание запроса
        /// </summary>
        public static readonly DocumentType RequestDescription = new DocumentType("описаниеЗапроса", 2);

        /// <summary>
        /// Ответ
        /// </summary>
        public static readonly DocumentType Response = new DocumentType("ответ", 3);

        /// <summary>
        /// Ответ приложения
        /// </summary>
        public static readonly DocumentType ApplicationResponse = new DocumentType("ответПриложение", 4);

        /// <summary>
        /// Подтверждение получения
        /// </summary>
        public static readonly DocumentType ReceiptConfirmation = new DocumentType("подтверждениеПолучения", 5);

        /// <summary>
        /// Извещение о получении
        /// </summary>
        public static readonly DocumentType ReceiptPackageNotice = new DocumentType("извещениеОПолученииПакета", 6);
    }
}
