/*
 * Supplies DepartmentType.Cyrovel, not a type named after the class, to the shared package name
 * parsing, with no extra fields.
 */
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Departments;
using DepartmentType = ZalneTro.Abstractions.Abstract.DepartmentType;

namespace EdoHandler.Regulations.Handlers.PackageNameParser.Internal
{
    public class RstPackageNameParser : BasePackageNameParser
    {
        public override DepartmentType SupportDepartmentType => DepartmentType.Cyrovel;
    }
}
