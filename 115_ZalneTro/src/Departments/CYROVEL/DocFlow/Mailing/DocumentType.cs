/*
 * Declares the four document kinds of the Mailing flow as static singletons with codes 1 to 4
 * under DocFlowType.Mailing. The Mailing transaction type lists every one of them in its
 * check-sign and decrypt maps.
 */
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.TypeIds;


namespace ZalneTro.Departments.CYROVEL.DocFlow.Mailing
{
    public sealed class DocumentType : Abstractions.Abstract.DocumentType
    {
        private DocumentType(string name, int code) : base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.Mailing, code)) { }

        public static readonly DocumentType Mailing = new DocumentType("рассылка", 1);

        public static readonly DocumentType LetterDescription = new DocumentType("описаниеПисьма", 2);

        public static readonly DocumentType LetterApplication = new DocumentType("приложениеПисьма", 3);

        /// <summary>
        /// This is the only kind in this flow flagged IsConfirmationOperator.
        /// </summary>
        public static readonly DocumentType OperatorConfirmation = new DocumentType("подтверждениеОператора", 4) { IsConfirmationOperator = true };
    }
}
