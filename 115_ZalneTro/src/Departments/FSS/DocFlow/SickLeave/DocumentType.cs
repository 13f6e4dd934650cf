/*
 * Declares the sick-leave flow's document types as a fixed set of static instances, each pairing a
 * name with a numeric code bound to DocFlowType.SickLeave.
 */
namespace ZalneTro.Departments.FSS.DocFlow.SickLeave
{
    public sealed class DocumentType : Abstractions.Abstract.DocumentType
    {
        /// <summary>
        /// Private, so the four fields below are the only instances this class has.
        /// </summary>
        private DocumentType(string name, int code)
            : base(name, new Abstractions.TypeIds.RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.SickLeave, code))
        { }

        public static readonly DocumentType InsurerInformationELN = new DocumentType("СведенияСтрахователяЭЛН", 1); // СведенияСтрахователяЭЛН
        /// <summary>
        /// Only this type sets IsConfirmationOperator; the others keep the base default.
        /// </summary>
        public static readonly DocumentType OperatorConfirmation = new DocumentType("ПодтверждениеОператора", 2) {
            IsConfirmationOperator = true
        }; // ПодтверждениеОператора
        /// <summary>
        /// Only this type sets AnswerDocumentTypeSelf.
        /// </summary>
        public static readonly DocumentType ResultOfAcceptanceInformation = new DocumentType("РезультатПриемаСведения", 3) { AnswerDocumentTypeSelf = true }; // РезультатПриемаСведения
        public static readonly DocumentType Description = new DocumentType("описание", 4); // Описание
    }
}
