/*
 * Lists the FNS document flow kinds as a closed set of static instances. Each instance passes
 * three things to the base class: its Russian name, an id built from DepartmentType.Fns plus a
 * number, and a fixed string that every entry shares. The per-flow DocumentType and
 * TransactionType classes use these instances as the parent in their own ids, for example
 * DocFlowType.Notification or DocFlowType.Statement.
 */
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.TypeIds;


namespace ZalneTro.Departments.FNS.DocFlow
{
    /// <summary>
    /// Sealed, with a private constructor, so the static fields below are the only instances that
    /// can exist.
    /// </summary>
    public sealed class DocFlowType : Abstractions.Abstract.DocFlowType
    {
        /// <summary>
        /// Декларация
        /// </summary>
        public static readonly DocFlowType Declaration = new DocFlowType("Декларация", 1)
        {
            IsOut = true
        };

        /// <summary>
        /// Обращение НП
        /// </summary>
        public static readonly DocFlowType AppealNP = new DocFlowType("ОбращениеНП", 2)
        {
            IsOut = true
        };

        /// <summary>
        /// Письмо НО
        /// </summary>
        public static readonly DocFlowType LetterNO = new DocFlowType("ПисьмоНО", 3);

        /// <summary>
        /// Рассылка
        /// </summary>
        public static readonly DocFlowType Mailing = new DocFlowType("Рассылка", 4);

        /// <summary>
        /// Групповая рассылка
        /// </summary>
        public static readonly DocFlowType GroupMailing = new DocFlowType("РассылкаГрупповая", 5);

        /// <summary>
        /// ИОН
        /// </summary>
        public static readonly DocFlowType ION = new DocFlowType("ИОН", 6)
        {
            IsOut = true
        };

        /// <summary>
        /// Ошибка обработки пакета
        /// </summary>
        public static readonly DocFlowType ErrorPackageHandling = new DocFlowType("ОшибкаОбработкиПакета", 7);

        /// <summary>
        /// Информация 2НДФЛ
        /// </summary>
        public static readonly DocFlowType Information2NDFL = new DocFlowType("Сведения2НДФЛ", 8)
        {
            IsOut = true
        };

        /// <summary>
        /// Документ
        /// </summary>
        public static readonly DocFlowType Document = new DocFlowType("Документ", 10);

        /// <summary>
        /// Уведомление
        /// </summary>
        public static readonly DocFlowType Notification = new DocFlowType("Уведомление", 11)
        {
            IsOut = true
        };

        /// <summary>
        /// Представление
        /// </summary>
        public static readonly DocFlowType Representation = new DocFlowType("Представление", 12)
        {
            IsOut = true
        };

        /// <summary>
        /// Заявление
        /// </summary>
        public static readonly DocFlowType Statement = new DocFlowType("Заявление", 9)
        {
            IsOut = true
        };

        /// <summary>
        /// Codes run from 1 to 12 with no repeats, but not in declaration order: Statement is
        /// declared last yet takes 9, and Document takes 10. A new kind therefore needs a number
        /// that is not already listed here. Only the entries with an initializer set IsOut to true;
        /// the rest keep whatever value the base class gives.
        /// </summary>
        private DocFlowType(string name, int code) : base(name, new RegulationsTypeId<Abstractions.Abstract.DepartmentType>(DepartmentType.Fns, code), "ФНС:1.0") { }
    }
}
