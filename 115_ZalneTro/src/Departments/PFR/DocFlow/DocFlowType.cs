/*
 * Lists the PFR doc flow types as fixed instances, each with a name, a format version and a
 * RegulationsTypeId made from the Pfr department and a code; the document and transaction type
 * classes pass these instances into their own ids.
 */
namespace ZalneTro.Departments.PFR.DocFlow
{
    using Abstract = ZalneTro.Abstractions.Abstract;
    using ZalneTro.Abstractions.TypeIds;

    /// <summary>
    /// Типы документооборота ПФР.
    /// </summary>
    public sealed class DocFlowType : Abstract.DocFlowType
    {
        public static readonly DocFlowType Information = new("СведенияПФР", 1, "1.2") { IsOut = true };

        public static readonly DocFlowType ClarificationOfPayments = new("УточнениеПлатежей", 2, "1.2") { IsOut = true };

        public static readonly DocFlowType Letter = new("Письмо", 4, "1.2") { IsOut = true };

        /// <summary>
        /// The only type here not marked IsOut.
        /// </summary>
        public static readonly DocFlowType ErrorPackageHandling = new("ОшибкаОбработкиПакета", 5, "1.2");

        /// <summary>
        /// Document and ReportEfs use format version ПФР:2.0, while the others pass 1.2, the same
        /// as the constructor default.
        /// </summary>
        public static readonly DocFlowType Document = new("ДокументПФР", 6, "ПФР:2.0") { IsOut = true };

        public static readonly DocFlowType ReportEfs = new("ОтчетЕФС", 8, "ПФР:2.0") { IsOut = true };

        /// <inheritdoc/>
        private DocFlowType(string name, int code, string formatVersion = "1.2") : base(name, new RegulationsTypeId<Abstract.DepartmentType>(DepartmentType.Pfr, code), formatVersion)
        { }
    }
}
