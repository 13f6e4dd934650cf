/*
 * Supplies DepartmentType.Rpn to the shared package name parsing and adds nothing beyond the
 * sender, receiver, id and transaction type the base fills.
 */
using ZalneTro.Abstractions;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Departments;
using EdoHandler.Regulations.Models.Common;
using DepartmentType = ZalneTro.Abstractions.Abstract.DepartmentType;

namespace EdoHandler.Regulations.Handlers.PackageNameParser.Internal
{
    public class RpnPackageNameParser : BasePackageNameParser
    {
        public override DepartmentType SupportDepartmentType => DepartmentType.Rpn;
    }
}
