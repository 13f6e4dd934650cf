/*
 * Declares the Cbr department's doc-flow types as fixed static instances; the private constructor
 * keys each code to DepartmentType.Cbr through RegulationsTypeId.
 */
using ZalneTro.Abstractions.TypeIds;

namespace ZalneTro.Departments.Cbr.DocFlow
{
    public sealed class DocFlowType : Abstractions.Abstract.DocFlowType
    {
        #region Статические поля и методы

        /// <summary>
        /// Parent of the InformationCbr document and transaction types.
        /// </summary>
        public static readonly DocFlowType InformationCbr = new DocFlowType("СведенияЦБ", 1);

        public static readonly DocFlowType PackageProcessingError =
            new DocFlowType("ОшибкаОбработкиПакета", 2);

        #endregion

        #region Конструкторы

        private DocFlowType(string name, int code) : base(name,
            new RegulationsTypeId<Abstractions.Abstract.DepartmentType>(DepartmentType.Cbr, code), "")
        {
        }

        #endregion
    }
}
