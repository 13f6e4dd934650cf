/*
 * Holds a success code and an error code; IEdoStatusDescDep also ties them to a department.
 */
using Common.Interfaces.Enums;

namespace PoA.Interface.Operations.EdoStatusDetector.Sup
{
    public interface IEdoStatusDescBase
    {
        int SuccessCode { get; }
        int ErrorCode { get; }
    }

    public interface IEdoStatusDescDep : IEdoStatusDescBase
    {
        DepartmentsType Department { get; }
    }
}
