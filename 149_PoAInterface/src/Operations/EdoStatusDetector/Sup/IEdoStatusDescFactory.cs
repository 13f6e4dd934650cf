/*
 * Looks up the status code description that applies to a given department.
 */
using Common.Interfaces.Enums;

namespace PoA.Interface.Operations.EdoStatusDetector.Sup
{
    public interface IEdoStatusDescFactory
    {
        IEdoStatusDescBase GetByDep(DepartmentsType departmentsType);
    }
}
