namespace ZalneTro.Departments.PFR.DocFlow.Letter
{
    using Abstract = ZalneTro.Abstractions.Abstract;
    using ZalneTro.Abstractions.TypeIds;

    /// <summary>
    /// Типы документов документооборота PFR.
    /// </summary>
    public sealed class DocumentType : Abstract.DocumentType
    {
        /// <summary>
        /// Письмо.
        /// </summary>
        public static readonly DocumentType Letter = new("письмо", 1);

        /// <summary>
        /// Письмо-приложение.
        /// </summary>
        public static readonly DocumentType LetterApplication = new("письмоПриложение", 2);

        /// <summary>
        /// Описание письма.
        /// </summary>
        public static readonly DocumentType LetterDescription = new("описаниеПисьма", 3);

        /// <summary>
        /// Транспортная информация.
        /// </summary>
        public static readonly DocumentType TransportInformation = new("транспортнаяИнформация", 4);

        /// <summary>
        /// Подтверждение получения.
        /// </summary>
        public static readonly DocumentType ReceiptConfirmation = new("подтверждениеПолучения", 5);

        /// <summary>
        /// Извещение о получении пакета.
        /// </summary>
        public static readonly DocumentType ReceiptPackageNotice = new("извещениеОПолученииПакета", 6);

        /// <inheritdoc/>
        private DocumentType(string name, int code) : base(name, new RegulationsTypeId<Abstract.DocFlowType>(DocFlowType.Letter, code))
        { }
    }
}
