using ZalneTro.Abstractions.Abstract;

namespace EdoConverter.Interfaces
{
    /// <summary>
    /// Gives the converter of a department.
    /// </summary>
    public interface IConverterFactory
    {
        IEdoConverter GetConverter(DepartmentType departmentType);
    }
}
