using EdoHandler.Regulations.Interfaces.Handlers.PackageNameParser;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Interfaces.Factories.Handlers
{
    /// <summary>
    /// Gives the package name parser of a department.
    /// </summary>
    public interface IPackageNameParserInternalFactories
    {
        IPackageNameParserInternal GetParser(DepartmentType departmentType);
    }
}
