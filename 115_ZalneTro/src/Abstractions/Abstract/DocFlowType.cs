using ZalneTro.Abstractions.TypeIds;

namespace ZalneTro.Abstractions.Abstract
{
    /// <summary>
    ///     Тип документооборота; Value - ведомство и код документооборота в нем
    /// </summary>
    public abstract class DocFlowType : RegulationsEnum<DocFlowType, DepartmentType>
    {
        protected DocFlowType(string name, RegulationsTypeId<DepartmentType> value, string formatVersion) : base(name, value)
        {
            FormatVersion = formatVersion;
        }

        /// <summary>
        ///     Версия формата описания пакета
        /// </summary>
        public string FormatVersion { get; }

        /// <summary>
        ///     Исходящий документооборот
        /// </summary>
        public bool IsOut { get; protected init; }

        public string UserReadableDescription { get; protected init; }

        /// <summary>
        ///     Документооборот всегда несет ошибку
        /// </summary>
        public bool IsAlwaysErrorDocFlow { get; protected init; }

        /// <summary>
        ///     Имя документооборота по регламенту, если Name от него отличается
        /// </summary>
        public string TrueDocFlowName { get; protected init; }
    }
}
