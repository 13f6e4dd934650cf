using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Interfaces.Handlers.PackageNameParser
{
    /// <summary>
    /// Package name parser of one department, as the factory collects it.
    /// </summary>
    public interface IPackageNameParserInternalDep : IPackageNameParserInternal
    {
        DepartmentType SupportDepartmentType { get; }
    }
}
