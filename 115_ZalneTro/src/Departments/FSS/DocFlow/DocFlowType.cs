/*
 * Defines the fixed set of FSS document-flow kinds as static singletons. Each one is built with a
 * name, a numeric code paired with DepartmentType.Fss, and the format string passed to the base.
 * Initializer flags mark the outgoing flows and the one flow that is always an error flow.
 */
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.TypeIds;

namespace ZalneTro.Departments.FSS.DocFlow
{
    public sealed class DocFlowType : Abstractions.Abstract.DocFlowType
    {
        /// <summary>
        /// The constructor is private, so the listed instances are the only ones that can exist.
        /// </summary>
        private DocFlowType(string name, int code) : base(name, new RegulationsTypeId<Abstractions.Abstract.DepartmentType>(DepartmentType.Fss, code), "ФСС:1.0")
        {
        }

        public static readonly DocFlowType Report = new("отчетФСС", 1) { IsOut = true };
        public static readonly DocFlowType ErrorPackageHandling = new("ОшибкаОбработкиПакета", 2) { IsAlwaysErrorDocFlow = true };
        public static readonly DocFlowType RequestSickLeave = new("ЗапросБольничныйФСС", 3) { IsOut = true };
        public static readonly DocFlowType SickLeave = new("БольничныйФСС", 4) { IsOut = true };
        public static readonly DocFlowType ConfirmationOfTheMainEconomicActivity = new("ПОВЭД", 5) { IsOut = true };
        public static readonly DocFlowType Subscription = new("ПодпискаФСС", 6) { IsOut = true };
        public static readonly DocFlowType Notification = new("ИзвещениеФСС", 7);
        public static readonly DocFlowType MessageRequest = new("ЗапросСообщенияФСС", 8);
    }
}
