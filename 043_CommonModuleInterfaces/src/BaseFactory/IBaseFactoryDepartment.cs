using Common.Interfaces.Enums;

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
