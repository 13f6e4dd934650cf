/*
 * Declares the five document kinds of the LetterRespondent flow, with codes 1 to 5, as static
 * singletons keyed by DocFlowType.LetterRespondent. The transaction types of this flow refer to
 * them in their required-document and strategy maps.
 */
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.TypeIds;


namespace ZalneTro.Departments.CYROVEL.DocFlow.LetterRespondent
{
    public sealed class DocumentType : Abstractions.Abstract.DocumentType
    {
        private DocumentType(string name, int code) : base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.LetterRespondent, code)) { }

        public static readonly DocumentType Letter = new DocumentType("письмо", 1);

        public static readonly DocumentType LetterDescription = new DocumentType("описаниеПисьма", 2);

        public static readonly DocumentType LetterApplication = new DocumentType("приложениеПисьма", 3);

        /// <summary>
        /// This kind sets AnswerDocumentTypeSelf alongside IsConfirmationOperator. Unlike the
        /// LetterAgencyFSGS types, no kind here sets AnswerDocumentType.
        /// </summary>
        public static readonly DocumentType OperatorConfirmation = new DocumentType("подтверждениеОператора", 4)
        {
            IsConfirmationOperator = true,
            AnswerDocumentTypeSelf = true
        };

        public static readonly DocumentType ReceiptNotice = new DocumentType("извещениеОПолучении", 5);
    }
}
