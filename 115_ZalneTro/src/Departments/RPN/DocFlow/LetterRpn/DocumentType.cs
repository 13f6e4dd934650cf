/*
 * Defines the one document kind of the RPN letter flow, code 1, marked Finished and answered by a
 * document of its own kind.
 */
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.TypeIds;

namespace ZalneTro.Departments.RPN.DocFlow.LetterRpn
{
    public sealed class DocumentType : Abstractions.Abstract.DocumentType
    {
        /// <summary>
        /// Private, so the LetterRpn field is the only instance of this type.
        /// </summary>
        private DocumentType(string name, int code)
            : base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.LetterRpn, code))
        {
        }

        /// <summary>
        /// Письмо из РПН
        /// </summary>
        public static readonly DocumentType LetterRpn = new DocumentType("ПисьмоРПН", 1)
        {
            Finished = true,
            AnswerDocumentTypeSelf = true
        };
    }
}
