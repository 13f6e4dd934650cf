using ZalneTro.Abstractions.TypeIds;

namespace ZalneTro.Departments.RPN.DocFlow
{
    /// <summary>
    ///     Вариант типа документооборота органов РПН
    /// </summary>
    public sealed class DocFlowType : Abstractions.Abstract.DocFlowType
    {
        /// <summary>
        ///     Сведения в РПН
        /// </summary>
        public static readonly DocFlowType UnformalRpnOld = new DocFlowType("сведенияРПН", 1)
        {
            UserReadableDescription = "Сведения в Росприроднадзор",
            IsOut = true
        };

        /// <summary>
        ///     Сообщение об ошибке
        /// </summary>
        public static readonly DocFlowType ErrorMessage = new DocFlowType("сообщениеОбОшибке", 2)
        {
            UserReadableDescription = "Сообщение об ошибке",
            IsOut = false,
            IsAlwaysErrorDocFlow = true
        };

        /// <summary>
        ///     Документооборот документооборота по представлению отчетности в РПН
        /// </summary>
        public static readonly DocFlowType ReportOld = new DocFlowType("отчетностьРПНТрансИнф", 3)
        {
            UserReadableDescription = "Документооборот по представлению отчетности в Росприроднадзор",
            IsOut = true,
            TrueDocFlowName = "отчетностьРПН"
        };

        /// <summary>
        ///     Документооборот документооборота по представлению отчетности в РПН
        /// </summary>
        public static readonly DocFlowType Report = new DocFlowType("отчетностьРПН", 4)
        {
            UserReadableDescription = "Документооборот по представлению отчетности в Росприроднадзор",
            IsOut = true
        };

        /// <summary>
        ///     Письмо из РПН
        /// </summary>
        public static readonly DocFlowType LetterRpn = new DocFlowType("ПисьмоРПН", 5)
        {
            UserReadableDescription = "Письмо из РПН",
            IsOut = false
        };

        /// <summary>
        ///     Конструктор типа документооборота органов РПН
        /// </summary>
        /// <param name="name">Название</param>
        /// <param name="code">Код</param>
        private DocFlowType(string name, int code) : base(name,
            new RegulationsTypeId<Abstractions.Abstract.DepartmentType>(DepartmentType.Rpn, code), "РПН:1.0")
        {
        }

        /// <summary>
        ///     Переопределеленный метод сравнения двух объектов
        /// </summary>
        /// <param name="other">Объект сравнения</param>
        /// <returns>Результат true совпадают типы документооборота, false не совпадают</returns>
        public bool Equals(DocFlowType other)
        {
            // Base equality is checked first, and a TrueDocFlowName match can only widen it to
            // true, never turn a true into false.
            var result = base.Equals(other);

            // A flow without TrueDocFlowName, such as Report, keeps the base result. So
            // ReportOld.Equals(x) may match x by name while x.Equals(ReportOld) stays on base
            // equality alone.
            if (result || string.IsNullOrEmpty(TrueDocFlowName))
                return result;
            // A null other is never equal. The names are compared ordinally and case-sensitively,
            // so "отчетностьРПН" must match exactly.
            return other is not null && TrueDocFlowName.Equals(other.Name);
        }
    }
}
