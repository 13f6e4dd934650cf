/*
 * Declares the four RequestSickLeave document types as static singletons, keyed by
 * DocFlowType.RequestSickLeave and codes 1 to 4. The flow's TransactionType uses them as required
 * documents and as keys of its strategy tables.
 */
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.TypeIds;

namespace ZalneTro.Departments.FSS.DocFlow.RequestSickLeave
{
    public sealed class DocumentType : Abstractions.Abstract.DocumentType
    {
        
        private DocumentType(string name, int code) : base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.RequestSickLeave, code))
        {
        }

        public static readonly DocumentType RequestELN = new DocumentType("ЗапросЭЛН", 1);

        public static readonly DocumentType OperatorConfirmation = new DocumentType("ПодтверждениеОператора", 2)
        {
            IsConfirmationOperator = true
        };

        /// <summary>
        /// The only entry here that sets AnswerDocumentTypeSelf and a readable description.
        /// </summary>
        public static readonly DocumentType ResultOfRequestELN = new DocumentType("РезультатЗапросаЭЛН", 3)
        {
            AnswerDocumentTypeSelf = true
            , UserReadableDescription = "Больничный лист"
        };

        public static readonly DocumentType Description = new DocumentType("описание", 4);
    }
}
