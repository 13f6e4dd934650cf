using Common.Interfaces.Enums;
using Common.Interfaces.Interfaces.Factory;

namespace CommonModule.Interfaces.BaseFactory
{
    /// <summary>
    /// Registry keyed by department.
    /// </summary>
    public interface IBaseFactoryDepartment<TValue> : IBaseFactory<DepartmentType, TValue>
        where TValue : class
    {
    }
}
