/*
 * Defines the two document types of the Cbr package-processing-error doc flow, each keyed to
 * DocFlowType.PackageProcessingError by the private constructor.
 */
using ZalneTro.Abstractions.TypeIds;

namespace ZalneTro.Departments.Cbr.DocFlow.PackageProcessingError
{
    public sealed class DocumentType : Abstractions.Abstract.DocumentType
    {
        #region Статические поля и методы

        /// <summary>
        /// Flagged IsAlwaysError; it is the document the Report transaction requires.
        /// </summary>
        public static readonly DocumentType ErrorMessage = new DocumentType("сообщениеОбОшибке", 1)
        {
            IsAlwaysError = true
        };

        public static readonly DocumentType ErrorPackageDescription =
            new DocumentType("описаниеОшибочногоПакета", 2);

        #endregion

        #region Конструкторы

        private DocumentType(string name, int code) : base(name,
            new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.PackageProcessingError, code))
        {
        }

        #endregion
    }
}
