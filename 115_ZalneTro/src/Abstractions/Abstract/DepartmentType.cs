namespace ZalneTro.Abstractions.Abstract
{
    /// <summary>
    ///     Ведомство; значения - в ZalneTro.Departments.DepartmentType
    /// </summary>
    public abstract class DepartmentType : BaseEnum<DepartmentType, int>
    {
        protected DepartmentType(string name, int value) : base(name, value)
        {
        }

        public static DepartmentType Fns => Departments.DepartmentType.Fns;

        public static DepartmentType Pfr => Departments.DepartmentType.Pfr;

        public static DepartmentType Cyrovel => Departments.DepartmentType.Cyrovel;

        public static DepartmentType Fss => Departments.DepartmentType.Fss;

        public static DepartmentType Rpn => Departments.DepartmentType.Rpn;

        public static DepartmentType Cbr => Departments.DepartmentType.Cbr;

        /// <summary>
        ///     Прежнее английское имя ведомства
        /// </summary>
        public string OldEnglishName { get; protected init; }

        /// <summary>
        ///     Префикс имени файла контейнера
        /// </summary>
        public string PackageNamePrefix { get; protected init; }

        /// <summary>
        ///     Версии формата описания пакета, по которым узнается ведомство
        /// </summary>
        public string[] FormatVersions { get; protected init; } = new string[0];
    }
}
