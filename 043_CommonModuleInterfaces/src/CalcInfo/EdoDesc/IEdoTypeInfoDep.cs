using Common.Interfaces.Enums;

namespace CommonModule.Interfaces.CalcInfo.EdoDesc
{
    /// <summary>
    /// Base functions to work with edo 
    /// By DepartmentType
    /// </summary>
    public interface IEdoTypeInfoDep : IEdoTypeInfo
    {
        /// <summary>
        /// Department this implementation answers for; the inherited methods still take a
        /// department argument.
        /// </summary>
        DepartmentType DepartmentType { get; }
    }
}
