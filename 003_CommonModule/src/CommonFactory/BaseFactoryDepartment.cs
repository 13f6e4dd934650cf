/*
 * Key-to-instance registry from BaseFactory, keyed by DepartmentType values and exposed through
 * IBaseFactoryDepartment.
 */
using Common.Interfaces.Enums;
using Common.Interfaces.Impl.Factories;
using CommonModule.Interfaces.BaseFactory;

namespace CommonModule.CommonFactory
{
    public class BaseFactoryDepartment<T> : BaseFactory<DepartmentType,T>, IBaseFactoryDepartment<T> where T : class
    {
        
    }
}
