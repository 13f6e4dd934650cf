/*
 * FNS descriptor: transaction DocType 4 counts as a success reply and DocType 33 as an error
 * reply.
 */
using Common.Interfaces.Enums;
using PoA.Interface.Operations.EdoStatusDetector.Sup;

namespace PoA.Services.Impl.Operations.Sup
{
    public class EdoStatusDescFns : IEdoStatusDescDep
    {
        public int SuccessCode => 4;
        public int ErrorCode => 33;
        public DepartmentsType Department => DepartmentsType.Fns;
    }
}
