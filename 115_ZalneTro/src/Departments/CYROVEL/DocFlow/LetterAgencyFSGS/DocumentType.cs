/*
 * Defines the fixed set of document kinds for the LetterAgencyFSGS document flow as static
 * singletons. Each kind is identified by a name and a numeric code paired with
 * DocFlowType.LetterAgencyFSGS. Letter and LetterApplication list both receipt-notice kinds as
 * their answer types, so the notices must be initialized before them.
 */
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.TypeIds;


namespace ZalneTro.Departments.CYROVEL.DocFlow.LetterAgencyFSGS
{
    public sealed class DocumentType : Abstractions.Abstract.DocumentType
    {
        /// <summary>
        /// The constructor is private, so the static fields below are the only instances.
        /// RegulationsTypeId pairs each code with this flow rather than storing the bare number.
        /// </summary>
        private DocumentType(string name, int code) : base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.LetterAgencyFSGS, code)) { }

        /// <summary>
        /// ПОДТВЕРЖДЕНИЕ ПОЛУЧЕНИЯ ЭЛЕКТРОННОГО ДОКУМЕНТА
        /// </summary>
        public static readonly DocumentType ReceiptNotice = new DocumentType("извещениеОПолучении", 5);
        /// <summary>
        /// This second receipt-notice kind has code 1005. It is declared before Letter because
        /// static initializers run in textual order. If it were moved below Letter or
        /// LetterApplication, their answer arrays would hold null in its place.
        /// </summary>
        public static readonly DocumentType ReceiptNotice2 = new DocumentType("извещениеОПолучении2", 1005);
        
        public static readonly DocumentType Letter = new DocumentType("письмо", 1)
        {
            AnswerDocumentType = new Abstractions.Abstract.DocumentType[]
            {
                DocumentType.ReceiptNotice, DocumentType.ReceiptNotice2
            }
        };

        public static readonly DocumentType LetterDescription = new DocumentType("описаниеПисьма", 2);

        public static readonly DocumentType LetterApplication = new DocumentType("приложениеПисьма", 3)
        {
            AnswerDocumentType = new Abstractions.Abstract.DocumentType[]
            {
                DocumentType.ReceiptNotice, DocumentType.ReceiptNotice2
            }
        };

        /// <summary>
        /// This is the only kind in this flow marked IsConfirmationOperator, and it names no answer
        /// types.
        /// </summary>
        public static readonly DocumentType OperatorConfirmation = new DocumentType("подтверждениеОператора", 4) { IsConfirmationOperator = true };
    }
}
