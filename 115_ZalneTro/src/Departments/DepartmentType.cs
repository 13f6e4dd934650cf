using ZalneTro.Abstractions.Abstract;

namespace ZalneTro.Departments
{
    /// <summary>
    ///     Варианты типа файла посылки
    /// </summary>
    public sealed class DepartmentType : Abstractions.Abstract.DepartmentType
    {
        /// <summary>
        ///     ФНС
        /// </summary>
        public static readonly DepartmentType Fns =
            new DepartmentType("ФНС", 1)
            {
                OldEnglishName = "Fns",
                PackageNamePrefix = "FNS",
                FormatVersions = new[] {"ФНС:1.0"}
            };
        /// <summary>
        ///     ПФР
        /// </summary>
        public static readonly DepartmentType Pfr =
            new DepartmentType("ПФР", 2)
            {
                OldEnglishName = "Pfr",
                PackageNamePrefix = "PFR",
                FormatVersions = new[] {"1.2", "ПФР:2.0"}
            };
        /// <summary>
        ///     РОССТАТ
        /// </summary>
        public static readonly DepartmentType Cyrovel =
            new DepartmentType("РОССТАТ", 3)
            {
                OldEnglishName = "Cyrovel",
                PackageNamePrefix = "STAT",
                FormatVersions = new[] {"Стат:1.0"}
            };
        /// <summary>
        ///     ФСС
        /// </summary>
        public static readonly DepartmentType Fss =
            new DepartmentType("ФСС", 4)
            {
                OldEnglishName = "Fss",
                PackageNamePrefix = "FSS",
                FormatVersions = new[] {"ФСС:1.0"}
            };
        /// <summary>
        ///     РПН
        /// </summary>
        public static readonly DepartmentType Rpn =
            new DepartmentType("РПН", 6)
            {
                OldEnglishName = "Rpn",
                PackageNamePrefix = "RPN",
                FormatVersions = new[] {"РПН:1.0"}
            };

        /// <summary>
        ///     Центробанк
        /// </summary>
        public static readonly DepartmentType Cbr =
            new DepartmentType("Центробанк", 8) {OldEnglishName = "Cbr"};

        /// <summary>
        ///     Конструктор
        /// </summary>
        /// <param name="name">Название</param>
        /// <param name="value">Значение</param>
        private DepartmentType(string name, int value) : base(name, value)
        {
        }
    }
}
